/*
 * Shows floating score labels. The static AddScore stores the text, the screen position of a world
 * point and the player's colour in a list shared by every instance. Update drifts each label by
 * MoveSpeed and removes it after MaxTime seconds. OnGUI draws each label twice, a shadow and then
 * the coloured text slightly offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreUI : MonoBehaviour
{
    public class ScoreData
    {
        public string Text;
        public Vector2 Position;
        public float Time;
        public Color CharacterColour;
    }

    static List<ScoreData> Scores = new List<ScoreData>();

    public float MaxTime = 1.0f;
    public Vector2 MoveSpeed = new Vector2(0, 0.1f);
    public float WidthScaledFontSize = 14.0f;

    public Font ScoreFont;
    public Color ScoreShadowColour = Color.black;
    public Vector2 ShadowOffset = new Vector2(0.01f,0.01f);

    public static void AddScore (Vector3 Position, float Score, Color CharacterColour)
    {
        Scores.Add(new ScoreData { Text ="$" + Score.ToString("F0"), Position = Camera.main.WorldToScreenPoint(Position), Time = 0, CharacterColour = CharacterColour });
    }

    public void Update ()
    {
        for (int i = 0; i < Scores.Count; i++)
        {
            Scores[i].Time += Time.deltaTime;
            // MoveSpeed is a fraction of the screen size per second: 0.1 on a 1080-pixel-high
            // screen moves 108 pixels a second.
            Scores[i].Position += new Vector2(Screen.width, Screen.height) * MoveSpeed * Time.deltaTime;

            if (Scores[i].Time > MaxTime)
            {
                Scores.RemoveAt(i);
                // Stepping back keeps the element shifted into slot i from being skipped.
                i--;
                continue;
            }
        }
    }

    public void OnGUI ()
    {
        if (MasterUI.IsBusy) return;

        GUIStyle Style = new GUIStyle(GUI.skin.label);
        Style.alignment = TextAnchor.MiddleCenter;
        Style.font = ScoreFont;

        // The font size is given for a 1080-pixel-wide screen and scaled, so 14 becomes 7 at 540
        // pixels wide.
        Style.fontSize = (int)((WidthScaledFontSize / 1080.0f) * Screen.width);

        Rect R = new Rect(Vector2.zero, new Vector2(Screen.width, Screen.height));

        foreach (ScoreData S in Scores)
        {
            R.center = new Vector2(S.Position.x, Screen.height - S.Position.y);

            GUI.color = ScoreShadowColour;
            GUI.Box(R, S.Text, Style);

            R.center += new Vector2(Screen.width, Screen.height) * ShadowOffset;

            GUI.color = S.CharacterColour;
            GUI.Box(R, S.Text, Style);
        }
    }
}
