// Stand-in for the Unity engine, not Unity itself: audio and video that only keep time (no sound or
// video decoding), and scene loading through builders that the host registers in place of scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip
    {
        public readonly uint width;
        public readonly uint height;
        public readonly double length;

        public VideoClip(uint width, uint height, double length)
        {
            this.width = width;
            this.height = height;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public RenderTexture targetTexture;
        float? StartTime;

        public bool isPlaying => Time.timeSinceLevelLoad - StartTime < clip.length;

        public void Play() => StartTime = Time.timeSinceLevelLoad;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Set by the host: what builds each scene, by its name.
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string Pending;

        public static void LoadScene(string sceneName) => Pending = sceneName;

        internal static void EndFrame()
        {
            if (Pending == null) return;
            string Name = Pending;
            Pending = null;
            Engine.Clear();
            builders[Name]();
        }
    }
}
