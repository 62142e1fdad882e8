using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects of the Batting scene, built when it loads, as its scripts reference each other and
/// look each other up (GameOver too, when it loads on top), and the player's taps that play it.
/// </summary>
public class BattingScene
{
    public static readonly Vector2 PlayArea = new Vector2(360, 640);

    public SystemManager System;
    public ControlManager Control;
    public UIManager Ui;
    public BallManager Ball;
    public GameOver GameOver;
    public Transform Canvas;

    /// <summary>The game has stopped: GameOver is on top, or the scene is gone.</summary>
    public bool Over { get { return GameOver != null || !Control; } }

    public BattingScene(Harness harness)
    {
        harness.OnScene("Batting", Build);
        harness.OnScene("GameOver", () => GameOver = Harness.Build<GameOver>());
    }

    void Build()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(-0.25f, 2f, -25f);
        camera.transform.LookAt(new Vector3(0, -1.3f, 0));

        Canvas = new GameObject("Canvas", typeof(Canvas)).transform;
        Harness.Child<Text>(Canvas, "MissionPanel/Text");
        Harness.Child<Text>(Canvas, "MissionPanel/clearText").transform.parent.gameObject.SetActive(false);
        Harness.Child<Image>(Canvas, "Balloon");
        Harness.Child<Text>(Canvas, "TimeDetailPanel/TextMainMission");
        for (var i = 1; i <= 3; i++)
        {
            Harness.Child<Image>(Canvas, "TimeDetailPanel/PanelBonus" + i + "/Image");
            Harness.Child<Text>(Canvas, "TimeDetailPanel/PanelBonus" + i + "/TextDetail");
        }
        Canvas.Find("TimeDetailPanel").gameObject.SetActive(false);
        Harness.Child<Text>(Canvas, "TutorialPanel/Text").transform.parent.gameObject.SetActive(false);

        // The scripts wake together, once each one's references are set. They update in this order:
        // ControlManager before BallManager, so that a tap is judged against the ball where the
        // host saw it after the last frame.
        var types = new[] { typeof(SystemManager), typeof(ControlManager), typeof(UIManager), typeof(BatterInfo),
            typeof(PitcherInfo), typeof(BallManager), typeof(BattingResultManager), typeof(CameraManager) };
        var scripts = types.Select(t => { var go = new GameObject(t.Name); go.SetActive(false); return go.AddComponent(t); }).ToList();
        System = (SystemManager)scripts[0];
        Control = (ControlManager)scripts[1];
        Ui = (UIManager)scripts[2];
        Ball = (BallManager)scripts[5];

        StandIn.BuildingAssets = true;
        Ui.resultLogoPrefab = Ui.stealLogoPrefab = new GameObject("ResultLogo", typeof(Image), typeof(Animator));
        StandIn.BuildingAssets = false;
        scripts.ForEach(StandIn.Fill);
        // The bases start empty: the scene keeps no runners.
        System.runner = new BatterInfo[8];

        // What the scripts use of their objects: images for the UI, a renderer for the ball,
        // animators for the players and the play-ball panel.
        foreach (var go in new Component[] { Ui, Ball }.SelectMany(ObjectFields))
        {
            go.AddComponent<Image>();
        }
        foreach (var signal in Ui.runnerSignal)
        {
            Harness.Child<Text>(signal.transform, "Text");
        }
        Ball.ball.AddComponent<Renderer>();
        Ball.pitcher.AddComponent<Animator>();
        Ball.batter.AddComponent<Animator>();
        Control.playBallPanel.AddComponent<Animator>();
        scripts.ForEach(s => s.gameObject.SetActive(true));
    }

    /// <summary>Waits for a fresh game's intro to end: taps count once the play-ball panel is gone.</summary>
    public void WaitPlayBall()
    {
        Harness.RunUntil(() => Control != null && !Control.playBallPanel && !Control.isPitchingDone);
    }

    public static void Tap(Vector2 position)
    {
        StandIn.SetMouse(position, true);
        StandIn.Frame();
        StandIn.SetMouse(position, false);
        StandIn.Frame();
    }

    /// <summary>A tap in the play area; the ball flies a second later.</summary>
    public void Pitch()
    {
        Tap(PlayArea);
        Harness.RunUntil(() => Ball.isPitchingMove);
    }

    /// <summary>Runs until the next pitch can be thrown or the game has stopped (and what loaded has started).</summary>
    public void Settle()
    {
        Harness.RunUntil(() => Over || !Control.isPitchingDone);
        StandIn.Frame();
    }

    /// <summary>A pitch let go by.</summary>
    public void Take()
    {
        Pitch();
        Settle();
    }

    /// <summary>
    /// A pitch swung at as it reaches the plate, with the tap placed where the swing's meet point
    /// (the tap's point on the plane of the plate) lies off the ball by (dx, dy).
    /// </summary>
    public void Swing(float dx = 0, float dy = 0)
    {
        Pitch();
        Harness.RunUntil(() => Ball.ball.transform.position.z <= -17.5f);
        Tap(ScreenPoint(Ball.ball.transform.position + new Vector3(dx, dy, 0)));
        Settle();
    }

    /// <summary>
    /// A bunt on the next pitch: bunt on, then a press held and dragged by the world offset of the
    /// pitch's height from the aim's (0.8) plus dy, until the ball reaches the plate.
    /// </summary>
    public void Bunt(float dy = 0)
    {
        Ui.Bunt();
        Pitch();
        var start = ScreenPoint(new Vector3(0, 0.8f, -18));
        var end = ScreenPoint(new Vector3(0, Ball.pitchingGoalPos.y + dy, -18));
        StandIn.SetMouse(start, true);
        StandIn.Frame();
        StandIn.SetMouse(end, true);
        Harness.RunUntil(() => Control.isBuntDone || !Ball.isPitchingMove);
        StandIn.SetMouse(end, false);
        Settle();
    }

    /// <summary>The screen point whose meet point has the x and y of the given point.</summary>
    public static Vector2 ScreenPoint(Vector3 point)
    {
        var camera = Camera.main.transform;
        var forward = camera.rotation * Vector3.forward;
        var depth = -18.0f - camera.position.z;
        point.z = camera.position.z + (depth - forward.x * (point.x - camera.position.x) - forward.y * (point.y - camera.position.y)) / forward.z;
        var viewport = Camera.main.WorldToViewportPoint(point);
        return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
    }

    static GameObject[] ObjectFields(Component script)
    {
        return script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SelectMany(f => f.GetValue(script) as GameObject[] ?? new[] { f.GetValue(script) as GameObject })
            .Where(go => go != null && !go.GetComponent<Image>()).ToArray();
    }
}
