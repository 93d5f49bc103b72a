using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts and the stand-in keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    const float Step = Program.FrameLength;

    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test. It empties
    /// the engine, restarts level time, clears the static busy flag a test may leave set, and
    /// restores the 1920 by 1080 screen that the camera test changes.
    /// </summary>
    public JobTests()
    {
        Engine.Clear();
        MasterUI.IsBusy = false;
        Screen.width = 1920;
        Screen.height = 1080;
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.RunFrame(Step);
    }

    [Fact]
    public void IntroPlaysAudioThenVideoFadesOutAndMenuLoadsNextLevel()
    {
        // BuildIntro registers BuildGame for GAME, so that entry is replaced with a counter and
        // the scene load shows only as Loads changing.
        MasterUI Intro = Program.BuildIntro();
        int Loads = 0;
        SceneManager.builders["GAME"] = () => Loads++;

        Run(1);
        Assert.True(MasterUI.IsBusy);
        Assert.False(Intro.Video.isPlaying);
        Assert.Equal(Color.black, GUI.drawn.Last().color);

        // The video starts VideoDelayTime (0.4 s) after the audio, at the 14th frame.
        Run(12);
        Assert.False(Intro.Video.isPlaying);
        Run(1);
        Assert.True(Intro.Video.isPlaying);

        // A quarter into the last FadeOutTime (0.25 s) of the 2 s clip the video is drawn at 0.75.
        Run(58);
        Assert.True(MasterUI.IsBusy);
        // Frames 0 to 71 have run, so the last one drew at 71/32 s. The video started at 13/32 s,
        // which puts it 1.8125 s into the clip, 0.0625 s past the fade's start at 1.75 s.
        Assert.Equal(0.75f, GUI.drawn.Single(d => d.content is RenderTexture).color.a, 3);

        Run(6);
        Assert.False(MasterUI.IsBusy);
        Assert.Empty(GUI.drawn);

        // The audio's 3 s end at frame 97, then the menu fades to black over 1 s before it loads.
        Run(27);
        Assert.Equal(new Color(0, 0, 0, 0.25f), GUI.drawn.Single().color);
        Run(40);
        Assert.Equal(1, Loads);
    }

    [Fact]
    public void NegativeVideoDelayStartsVideoFirstAndDelaysAudio()
    {
        MasterUI Intro = Program.BuildIntro();
        Intro.VideoDelayTime = -0.5f;
        int Loads = 0;
        SceneManager.builders["GAME"] = () => Loads++;

        Run(1);
        Assert.True(Intro.Video.isPlaying);
        // The audio starts 0.5 s late and runs 3 s, then the menu fades for 1 s. That ends near
        // 4.5 s, frame 144, so no load is expected after 141 frames and one is expected after 151.
        Run(140);
        Assert.Equal(0, Loads);
        Run(10);
        Assert.Equal(1, Loads);
    }

    [Fact]
    public void MenuFadesFromSolidAndFadesToNextLevelOnce()
    {
        MainMenu Menu = new GameObject("Menu").AddComponent<MainMenu>();
        Menu.StartSolid = true;
        Menu.FadeSpeed = 2;
        Menu.NextLevel = "NEXT";
        int Loads = 0;
        SceneManager.builders["NEXT"] = () => Loads++;

        Run(1);
        // One frame at FadeSpeed 2 takes 2 × 1/32 = 0.0625 off the solid start, leaving alpha
        // 0.9375. Sixteen frames bring it to 0, when nothing is drawn.
        Assert.Equal(new Color(0, 0, 0, 1 - 2 * Step), GUI.drawn.Single().color);
        Run(15);
        Assert.Empty(GUI.drawn);

        Menu.GoToNextScene();
        Run(16);
        Assert.Equal(0, Loads);
        Assert.Equal(Color.black, GUI.drawn.Single().color);
        Run(4);
        Assert.Equal(1, Loads);
    }

    /// <summary>
    /// Builds the game scene without the intro and runs one frame, so its scripts have had Awake,
    /// Start and a first Update before the test acts.
    /// </summary>
    static Character StartGame()
    {
        Program.BuildGame();
        Run(1);
        return Program.Characters[0];
    }

    /// <summary>
    /// At 1920 by 1080 with orthographicSize 4.5, a world unit is 1080 / 2 / 4.5 = 120 pixels, so
    /// Red at x = -3 lands near (600, 540) and 120 pixels is one unit.
    /// </summary>
    static Vector3 ScreenPoint(Character C) => Camera.main.WorldToScreenPoint(C.transform.position);

    static void Press(Vector3 at)
    {
        Input.mousePosition = at;
        Input.mouseHeld = true;
        Run(1);
    }

    static void Release()
    {
        Input.mouseHeld = false;
        Run(1);
    }

    static Vector3 DragPoint()
    {
        Vector3 Drag = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Drag.z = 0;
        return Drag;
    }

    [Fact]
    public void MousePicksUpDragsAndFlingsCharacter()
    {
        Character Red = StartGame();
        Rigidbody2D Body = Red.GetComponent<Rigidbody2D>();

        Press(ScreenPoint(Red));
        Assert.Equal(LayerMask.NameToLayer("Character_Held"), Red.gameObject.layer);
        Assert.Equal(0, Body.gravityScale);

        Input.mousePosition += new Vector3(120, 0, 0);
        Vector3 Held = Red.transform.position;
        Run(1);
        // The expected velocity is the world offset from the held position to the mouse times
        // DragForceMultiplier, here about one unit along x.
        Assert.Equal((Vector2)((DragPoint() - Held) * Red.DragForceMultiplier), Body.velocity);

        Vector2 Before = Body.velocity;
        Vector3 Released = Red.transform.position;
        Release();
        Assert.Equal(LayerMask.NameToLayer("Character"), Red.gameObject.layer);
        Assert.Equal(1, Body.gravityScale);
        // Release is expected to keep the drag velocity and add the offset from the released
        // position to the mouse times ReleaseForceMultiplier; only x is compared, to four
        // decimals.
        Assert.Equal(Before.x + (DragPoint().x - Released.x) * Red.ReleaseForceMultiplier, Body.velocity.x, 4);

        // A character still held when the next scene loads leaves the mouse free there.
        SceneManager.builders["GAME"] = Program.BuildGame;
        Press(ScreenPoint(Red));
        SceneManager.LoadScene("GAME");
        Run(1);
        Release();
        Press(ScreenPoint(Program.Characters[0]));
        Assert.Equal(LayerMask.NameToLayer("Character_Held"), Program.Characters[0].gameObject.layer);
        Release();
    }

    [Fact]
    public void TouchesPickOneCharacterEachAndMouseOnlyOne()
    {
        Character Red = StartGame();
        Character Blue = Program.Characters[1];
        int Held = LayerMask.NameToLayer("Character_Held");
        Blue.transform.position = Red.transform.position;

        Touch First = new Touch { fingerId = 4, position = ScreenPoint(Red), phase = TouchPhase.Began };
        Touch Second = First;
        Second.fingerId = 5;
        Input.touches = new[] { First, Second };
        Run(1);
        Assert.All(Program.Characters, c => Assert.Equal(Held, c.gameObject.layer));

        // Each character lets go only when its own finger ends.
        First.phase = TouchPhase.Stationary;
        Second.phase = TouchPhase.Ended;
        Input.touches = new[] { First, Second };
        Run(1);
        Assert.Equal(Held, Red.gameObject.layer);
        Assert.NotEqual(Held, Blue.gameObject.layer);
        First.phase = TouchPhase.Ended;
        Input.touches = new[] { First };
        Run(1);
        Assert.All(Program.Characters, c => Assert.NotEqual(Held, c.gameObject.layer));
        Input.touches = new Touch[0];

        Press(ScreenPoint(Red));
        Assert.Single(Program.Characters, c => c.gameObject.layer == Held);
        Release();
    }

    [Fact]
    public void NothingIsPickedOutsideRadiusOrWhileBusyAndMarkerGrowsWhenHeld()
    {
        Character Red = StartGame();
        Red.ShowGUI = true;
        int Held = LayerMask.NameToLayer("Character_Held");

        // 60 pixels is half a world unit, expected to lie outside the pick radius. The unheld
        // marker is 54 pixels wide and the held one 81, half as wide again.
        Press(ScreenPoint(Red) + new Vector3(60, 0, 0));
        Assert.NotEqual(Held, Red.gameObject.layer);
        Assert.Equal(54, GUI.drawn.Single(d => d.color == Red.CharacterColour).rect.width, 3);
        Release();

        MasterUI.IsBusy = true;
        Press(ScreenPoint(Red));
        Assert.NotEqual(Held, Red.gameObject.layer);
        Release();

        MasterUI.IsBusy = false;
        Press(ScreenPoint(Red));
        Assert.Equal(Held, Red.gameObject.layer);
        Assert.Equal(81, GUI.drawn.Single(d => d.color == Red.CharacterColour).rect.width, 3);
        Release();
    }

    static void Hit(Component item, Rigidbody2D by, float speed)
    {
        item.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = by, relativeVelocity = new Vector2(speed, 0) });
    }

    [Fact]
    public void ItemScoresHitsOnceTouchedAndBreaksIntoPieces()
    {
        Character Red = StartGame();
        Rigidbody2D RedBody = Red.GetComponent<Rigidbody2D>();
        BreakableItem Item = Program.Item;
        Rigidbody2D ItemBody = Item.GetComponent<Rigidbody2D>();
        Rigidbody2D[] Pieces = Item.GetComponentsInChildren<Rigidbody2D>().Skip(1).ToArray();
        BreakableItem Other = new GameObject("Other").AddComponent<BreakableItem>();
        Rigidbody2D OtherBody = Other.gameObject.AddComponent<Rigidbody2D>();
        Run(1);

        // A held character gives no credit, so the hit neither scores nor counts.
        Red.gameObject.layer = LayerMask.NameToLayer("Character_Held");
        Hit(Item, RedBody, 50);
        Assert.Equal(0, Red.Score);

        // An item that the character touched passes the credit on.
        Red.gameObject.layer = LayerMask.NameToLayer("Character");
        Hit(Other, RedBody, 1);
        float Touched = Red.Score;
        Hit(Item, OtherBody, 4);
        // The range starts one below DamageScoreMin to allow for the score being floored. The
        // pieces stay unsimulated, so a speed of 4 is expected to damage without breaking.
        Assert.InRange(Red.Score - Touched, Item.DamageScoreMin - 1, Item.DamageScoreMax);
        Assert.All(Pieces, p => Assert.False(p.simulated));

        ItemBody.velocity = new Vector2(2, 0);
        float Damaged = Red.Score;
        Hit(Item, RedBody, 6);
        Assert.InRange(Red.Score - Damaged, Item.BreakScoreMin - 1, Item.BreakScoreMax);
        Assert.All(Pieces, p => Assert.True(p.simulated && p.velocity == ItemBody.velocity));

        Run(1);
        Vector3 Gone = Item.transform.position;
        Vector3 Piece = Pieces[0].transform.position;
        // At 2 units per second each frame moves a simulated body 2/32 = 0.0625 along x, so the
        // piece should move between these frames while the broken item stays where it was.
        Run(1);
        Assert.Equal(Gone, Item.transform.position);
        Assert.NotEqual(Piece, Pieces[0].transform.position);
    }

    [Fact]
    public void ScoreIsFlooredAndTruncatedAndRisesInColourUntilMaxTime()
    {
        Character Red = StartGame();
        // 0.4 and 39.8 make 40.2, which the expected Score of 40 cuts to a whole number.
        Red.AddScore(Vector3.one, 0.4f);
        Red.AddScore(Vector3.one, 39.8f);
        Assert.Equal(40, Red.Score);

        Run(1);
        // Each score text is expected to be drawn twice, black first and then in the character's
        // colour. GUI y grows downward, so a smaller centre y a frame later means the text rose.
        var Texts = GUI.drawn.Where(d => d.content is "$1").ToArray();
        Assert.Equal(new[] { Color.black, Red.CharacterColour }, Texts.Select(d => d.color));
        float Y = Texts[0].rect.center.y;
        Run(1);
        Assert.True(GUI.drawn.First(d => d.content is "$1").rect.center.y < Y);

        MasterUI.IsBusy = true;
        Run(1);
        Assert.Empty(GUI.drawn);
        MasterUI.IsBusy = false;
        Run(30);
        Assert.DoesNotContain(GUI.drawn, d => d.content is "$1");
    }

    [Fact]
    public void CameraEasesTowardRandomOffsetWithinShakeDistance()
    {
        StartGame();
        Transform View = Program.MainCamera.transform;
        // MaxShakeDistance times ShakeIntensity.
        const float Limit = 0.05f;
        // After StartGame's single frame the camera is expected to be off the rig's origin by at
        // most one frame's share of the limit, 0.05 / 32.
        Assert.InRange(((Vector2)View.localPosition).magnitude, 1e-9f, Limit * Step);
        for (int i = 0; i < 64; i++)
        {
            Run(1);
            Assert.InRange(((Vector2)View.localPosition).magnitude, 0, Limit);
        }
    }

    [Fact]
    public void FixedWidthCameraKeepsMarkersInViewAsScreenChanges()
    {
        StartGame();
        // The markers at -8 and 8 span 16 units. At 1920 by 1080 that gives a half-height of 16 /
        // (1920 / 1080) / 2 = 4.5, and in portrait 8 / (1080 / 1920) ≈ 14.22.
        Assert.Equal(4.5f, Program.MainCamera.orthographicSize, 4);
        Screen.width = 1080;
        Screen.height = 1920;
        Run(1);
        Assert.Equal(8 / (1080f / 1920f), Program.MainCamera.orthographicSize, 4);
    }
}
