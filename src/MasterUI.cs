/*
 * Plays an intro of a video and an audio track offset in time, shows the video through a render
 * texture, then hands off to the game. VideoDelayTime sets the offset: positive starts the audio
 * first, negative starts the video first, and zero starts both together. The static IsBusy flag,
 * set in Awake and cleared when the video ends, keeps Character and ScoreUI idle. Once the audio
 * has run its length, the sibling MainMenu is asked to fade to the next scene.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections;

public class MasterUI : MonoBehaviour
{
    public static bool IsBusy = false;

    public VideoPlayer Video;
    public AudioSource Audio;

    RenderTexture RT;

    float VideoStartTime = 0.0f;
    float AudioStartTime = 0.0f;
    bool StartedVideo = false;

    public float FadeOutTime = 0.25f;
    public float VideoDelayTime = 0.4f;

    float Alpha = 0.0f;

    bool IsFinished = false;

    void Awake ()
    {
        IsBusy = true;
    }

    void Start ()
    {
        // The render texture is sized to the clip's pixel dimensions and receives each video
        // frame.
        RT = new RenderTexture((int)Video.clip.width, (int)Video.clip.height, 0);
        Video.targetTexture = RT;

        StartCoroutine(DelayPlaying());
    }

    IEnumerator DelayPlaying ()
    {
        if (VideoDelayTime < 0)
        {
            Video.Play();
            VideoStartTime = Time.timeSinceLevelLoad;
            StartedVideo = true;
        }
        else
        {
            Audio.Play();
            AudioStartTime = Time.timeSinceLevelLoad;
        }
        if (VideoDelayTime != 0)
            yield return new WaitForSeconds(Mathf.Abs(VideoDelayTime));

        if (VideoDelayTime < 0)
        {
            Audio.Play();
            AudioStartTime = Time.timeSinceLevelLoad;
        }
        else
        {
            Video.Play();
            VideoStartTime = Time.timeSinceLevelLoad;
            StartedVideo = true;
        }

        yield return null;
    }

    void Update ()
    {
        float VideoTimeElapsed = Time.timeSinceLevelLoad - VideoStartTime;
        float AudioTimeElapsed = Time.timeSinceLevelLoad - AudioStartTime;

        if (Video.isPlaying)
        {
            // Alpha stays 1 until the last FadeOutTime seconds of the clip, then drops to 0; for a
            // 10 s clip and 0.25 it falls between 9.75 s and 10 s.
            Alpha = 1.0f - Mathf.InverseLerp((float)Video.clip.length - FadeOutTime, (float)Video.clip.length, VideoTimeElapsed);

            if (FadeOutTime < 0)
                Alpha = 1.0f - Alpha;
        }
        else if (StartedVideo && VideoTimeElapsed >= (Video.clip.length - FadeOutTime))
        {
            Video.enabled = false;
            Alpha = 0;
            IsBusy = false;
        }

        if (AudioTimeElapsed > Audio.clip.length)
        {
            IsFinished = true;
            GetComponent<MainMenu>().GoToNextScene();
        }
    }

    void OnGUI ()
    {
        if (!IsFinished)
        {
            if (IsBusy)
            {
                GUI.color = Color.black;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
            }
        }

        if (Alpha > 0)
        {
            GUI.color = new Color(1.0f, 1.0f, 1.0f, Alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), RT);
        }

        // Until the video starts, black covers the screen so the delay shows no scene.
        if (!StartedVideo)
        {
            GUI.color = Color.black;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
        }
    }
}
