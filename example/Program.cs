// The host's part in place of Unity and its scene files: builds the intro and GAME scenes on the
// stand-in of stubs/UnityEngine, runs frames, and plays a mouse drag, a touch drag and the item's hits.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public static class Program
{
    /// <summary>
    /// Each RunFrame advances level time by this much, so 32 frames are one second; the tests use
    /// the same step.
    /// </summary>
    public const float FrameLength = 1.0f / 32.0f;

    /// <summary>
    /// Set only by BuildGame, so Main waits on it to know the GAME scene has been built.
    /// </summary>
    public static Character[] Characters;
    public static BreakableItem Item;
    public static Camera MainCamera;

    public static MasterUI BuildIntro()
    {
        Console.WriteLine("scene: intro");
        GameObject Intro = new GameObject("Intro");
        VideoPlayer Video = Intro.AddComponent<VideoPlayer>();
        Video.clip = new VideoClip(1280, 720, 2.0);
        AudioSource Audio = Intro.AddComponent<AudioSource>();
        Audio.clip = AudioClip.Create("Silence", 3 * 44100, 1, 44100, false);
        MasterUI UI = Intro.AddComponent<MasterUI>();
        UI.Video = Video;
        UI.Audio = Audio;
        Intro.AddComponent<MainMenu>().NextLevel = "GAME";
        // Loading GAME clears every object and then calls this builder at the end of that frame;
        // without the entry the lookup throws.
        SceneManager.builders["GAME"] = BuildGame;
        return UI;
    }

    public static void BuildGame()
    {
        Console.WriteLine("scene: GAME");
        // The camera is a child of the rig and the shaker gets the child's transform; the camera
        // test measures the shake as that child's local position.
        GameObject Rig = new GameObject("Camera Rig");
        GameObject View = new GameObject("Camera");
        View.transform.SetParent(Rig.transform);
        MainCamera = View.AddComponent<Camera>();
        FixedWidthCamera Width = View.AddComponent<FixedWidthCamera>();
        // Markers at -8 and 8 span 16 units, which at 1920 by 1080 the tests expect as an
        // orthographicSize of 16 / (1920 / 1080) / 2 = 4.5, or 120 pixels a unit.
        Width.LeftMostPoint = Marker(-8);
        Width.RightMostPoint = Marker(8);
        Rig.AddComponent<CameraShaker>().CameraTransform = View.transform;
        new GameObject("Score UI").AddComponent<ScoreUI>();

        Characters = new[] { MakeCharacter("Red", -3, new Color(1, 0, 0, 1)), MakeCharacter("Blue", 3, new Color(0, 0, 1, 1)) };

        GameObject Vase = new GameObject("Vase");
        Vase.AddComponent<Rigidbody2D>().gravityScale = 0;
        for (int i = 0; i < 2; i++)
        {
            GameObject Piece = new GameObject("Piece " + i);
            Piece.transform.SetParent(Vase.transform);
            Piece.transform.localPosition = new Vector3(i - 0.5f, 0, 0);
            Piece.AddComponent<Rigidbody2D>().simulated = false;
        }
        Item = Vase.AddComponent<BreakableItem>();
    }

    static Transform Marker(float x)
    {
        Transform T = new GameObject("Marker").transform;
        T.position = new Vector3(x, 0, 0);
        return T;
    }

    static Character MakeCharacter(string name, float x, Color colour)
    {
        GameObject Body = new GameObject(name);
        Body.transform.position = new Vector3(x, 0, 0);
        Body.AddComponent<Rigidbody2D>();
        Character C = Body.AddComponent<Character>();
        C.CharacterColour = colour;
        return C;
    }

    static string LastScreen = "";

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame(FrameLength);
            string Drawn = string.Join(", ", GUI.drawn.Select(d => $"{(d.content is string s ? s : d.content.GetType().Name)} rgba({d.color.r:F1} {d.color.g:F1} {d.color.b:F1} {d.color.a:F1})"));
            // A line is printed only when the screen differs from the previous frame, so a steady
            // screen prints once.
            if (Drawn != LastScreen)
                Console.WriteLine("drawn: " + (Drawn == "" ? "nothing" : Drawn));
            LastScreen = Drawn;
        }
    }

    static void Report(Character C, string what)
    {
        Console.WriteLine($"{C.gameObject.name} {what}: layer {LayerMask.LayerToName(C.gameObject.layer)} at {C.transform.position}");
    }

    // Sends the hit as the physics engine would, with the thrown body and the bodies' relative velocity.
    static void Hit(Character C)
    {
        Rigidbody2D Body = C.GetComponent<Rigidbody2D>();
        Item.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = Body, relativeVelocity = Body.velocity - Item.GetComponent<Rigidbody2D>().velocity });
    }

    static void Main()
    {
        BuildIntro();
        // The intro runs until its menu loads GAME. BuildGame runs at the end of that frame, so
        // its scripts get Awake, Start and Update only in the extra frame after.
        while (Characters == null)
            Frames(1);
        Frames(1);
        Console.WriteLine($"orthographicSize: {MainCamera.orthographicSize:F2}");

        // Objects are listed in creation order and the vase was made before its pieces, so Skip(1)
        // drops the vase's own body.
        Rigidbody2D[] Pieces = Item.GetComponentsInChildren<Rigidbody2D>().Skip(1).ToArray();
        Character Red = Characters[0];
        // Red at x = -3 maps to about 960 - 3 × 120 = 600 pixels. The later 100-pixel move drags
        // it about 0.83 units right.
        Input.mousePosition = MainCamera.WorldToScreenPoint(Red.transform.position);
        Input.mouseHeld = true;
        Frames(1);
        Report(Red, "pressed");
        Input.mousePosition += new Vector3(100, 0, 0);
        Frames(3);
        Input.mouseHeld = false;
        Frames(1);
        Report(Red, "released");
        Hit(Red);

        Character Blue = Characters[1];
        // Touch is a struct and the array holds its own copy, so the array is rebuilt after each
        // change to Finger.
        Touch Finger = new Touch { fingerId = 0, position = MainCamera.WorldToScreenPoint(Blue.transform.position), phase = TouchPhase.Began };
        Input.touches = new[] { Finger };
        Frames(1);
        Report(Blue, "pressed");
        Finger.position -= new Vector2(300, 0);
        Finger.phase = TouchPhase.Moved;
        Input.touches = new[] { Finger };
        Frames(3);
        Finger.phase = TouchPhase.Ended;
        Input.touches = new[] { Finger };
        Frames(1);
        Report(Blue, "released");
        Input.touches = new Touch[0];
        Hit(Blue);

        Frames(40);
        foreach (Character C in Characters)
            Console.WriteLine($"{C.gameObject.name} Score: {C.Score}");
        foreach (Rigidbody2D Piece in Pieces)
            Console.WriteLine($"{Piece.gameObject.name} at {Piece.transform.position}");
    }
}
