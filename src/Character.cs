/*
 * Lets a player grab a character with the mouse or a finger, drag it and fling it, and keeps that
 * player's score. A press that starts within a finger-sized radius of the character's screen
 * position claims that input, which is then followed until release. While held, gravity is off and
 * velocity points at the pointer's world position; on release one impulse toward the last position
 * is applied. A static list of claimed finger IDs, with -1 for the mouse, is shared by every
 * character so one input moves only one of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public Color CharacterColour = Color.white;

    public float DragForceMultiplier = 5.0f;
    public float ReleaseForceMultiplier = 2.0f;

    [Range(0, 1)]
    public float ScreenFingerSizePercentage = 0.05f;
    public bool ShowGUI = false;

    int FingerIndex = -1;
    bool IsDown = false;

    public float Score { get; private set; }

    Vector2 ScreenPosition;
    Vector2 TouchPosition;
    Vector2 TouchReleasePosition;

    Rigidbody2D RBody;

    static List<int> TakenFingerIDs = new List<int>();

    void OnValidate()
    {

    }

    void Start()
    {
        RBody = GetComponent<Rigidbody2D>();
    }

    bool IsOver (Vector2 MousePosition)
    {
        // The radius scales with the shorter screen side: on 1920 by 1080 at 0.05 it is 54 pixels.
        float ScreenFingerSize = Mathf.Min(Screen.width, Screen.height) * ScreenFingerSizePercentage;

        if (Vector2.Distance(MousePosition, ScreenPosition) < ScreenFingerSize)
            return true;
        else
            return false;
    }

    void Update()
    {
        if (MasterUI.IsBusy)
        {
            // While MasterUI.IsBusy is set, input is ignored and the character stays on the normal
            // layer.
            gameObject.layer = LayerMask.NameToLayer("Character");
            return;
        }


        ScreenPosition = Camera.main.WorldToScreenPoint(transform.position);

        bool Released = false;

        if (!IsDown)
        {
            // Mouse presses are handled only when no touches are active; otherwise touches that
            // began this frame are checked.
            if (Input.GetMouseButtonDown(0) && Input.touchCount <= 0)
            {
                if (IsOver(Input.mousePosition))
                {
                    if (!TakenFingerIDs.Contains(-1))
                    {
                        IsDown = true;
                        FingerIndex = -1;

                        TouchPosition = Input.mousePosition;
                        TakenFingerIDs.Add(FingerIndex);
                    }
                }
            }
            else
            {
                foreach (Touch T in Input.touches)
                {
                    if (T.phase == TouchPhase.Began)
                    {                   
                        if (IsOver(T.position))
                        {
                            if (!TakenFingerIDs.Contains(T.fingerId))
                            {
                                IsDown = true;
                                FingerIndex = T.fingerId;

                                TouchPosition = T.position;    
                                TakenFingerIDs.Add(FingerIndex);
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (FingerIndex == -1)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    TouchPosition = Input.mousePosition;
                    IsDown = false;
                    Released = true;
                    TakenFingerIDs.Remove(FingerIndex);
                }
                else if (Input.GetMouseButton(0))
                {
                    TouchPosition = Input.mousePosition;
                }
            }
            else
            {
                foreach (Touch T in Input.touches)
                {
                    if (T.fingerId == FingerIndex)
                    {
                        if (T.phase == TouchPhase.Ended || T.phase == TouchPhase.Canceled)
                        {
                            TouchPosition = T.position;
                            IsDown = false;
                            Released = true;
                            TakenFingerIDs.Remove(FingerIndex);
                        }
                        else if (T.phase == TouchPhase.Moved || T.phase == TouchPhase.Stationary)
                        {
                            TouchPosition = T.position;
                        }
                    }
                }
            }
        }

        Vector3 Drag = Camera.main.ScreenToWorldPoint(TouchPosition);
        Drag.z = 0.0f;

        RBody.gravityScale = IsDown ? 0 : 1;

        if (IsDown)
        {
            // Setting velocity makes the body chase the pointer: 2 units away at multiplier 5
            // gives a speed of 10 toward it.
            RBody.velocity = (Drag - transform.position) * DragForceMultiplier;
        }
        else if (Released)
        {
            // A body left 1 unit from the release point gets an impulse of 2 toward it at the
            // default multiplier.
            RBody.AddForce((Drag - transform.position) * ReleaseForceMultiplier, ForceMode2D.Impulse);
        }

        // BreakableItem credits only bodies on the Character layer, so a character that is being
        // held is not recorded as the last toucher.
        gameObject.layer = IsDown ? LayerMask.NameToLayer("Character_Held") : LayerMask.NameToLayer("Character");
    }

    void OnDestroy()
    {
        // A character removed while held, as when the next scene loads, frees its finger or the
        // mouse for the characters that follow.
        if (IsDown)
            TakenFingerIDs.Remove(FingerIndex);
    }

    public void AddScore(Vector3 Position, float Score)
    {
        // Scores below 1 are raised to 1 and the fraction is dropped, so 0.4 adds 1 and 37.9 adds
        // 37.
        if (Score < 1) Score = 1;

        this.Score += (int)(Score);
        ScoreUI.AddScore(Position, (int)(Score), CharacterColour);
    }

    void OnGUI ()
    {
        if (!ShowGUI) return;

        Rect R = new Rect(Vector2.zero, Vector3.one * Mathf.Min(Screen.width, Screen.height) * ScreenFingerSizePercentage);
        if (IsDown)
            R.size = R.size * 1.5f;
        // GUI coordinates grow downward while screen coordinates grow upward, so y is flipped.
        R.center = new Vector2(ScreenPosition.x, Screen.height - ScreenPosition.y);

        GUI.color = CharacterColour;
        GUI.DrawTexture(R, Texture2D.whiteTexture);
    }
}
