/*
 * Fades a full-screen black overlay out after load and, once GoToNextScene is called, back in
 * before loading the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public bool StartSolid = false;
    float Alpha = 0.0f;

    public float FadeSpeed = 1.0f;
    bool FadeIn = false;

    public string NextLevel = "GAME";
    bool IsBusy = false;

    void Start()
    {
        Alpha = StartSolid ? 1 : 0;
    }
    void Update()
    {
        // Set after the load is requested so the scene is loaded once.
        if (IsBusy) return;

        if (FadeIn)
        {
            if (Alpha < 1)
                Alpha += Time.smoothDeltaTime * FadeSpeed;
            else
            {
                Alpha = 1.0f;

                SceneManager.LoadScene(NextLevel);
                IsBusy = true;
            }
        }
        else
        {
            if (Alpha > 0)
                Alpha -= Time.smoothDeltaTime * FadeSpeed;
            else
                Alpha = 0.0f;
        }
    }

    public void GoToNextScene()
    {
        FadeIn = true;
    }

    void OnGUI()
    {
        if (Alpha > 0)
        {
            // The overlay is pure black and only its opacity follows Alpha.
            GUI.color = new Color(0.0f, 0.0f, 0.0f, Alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
        }
    }
}
