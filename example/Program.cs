using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the host's part: builds a scene, runs its frames on the engine stand-in and plays the
/// player's gestures from the command line.
/// </summary>
public static class Program
{
    const string Usage = "usage: dotnet run --project example -- [X,Y | X,Y,abort | cancel | esc] ...\n" +
                         "       dotnet run --project example -- flythrough";

    public static int Main(string[] args)
    {
        if (args.SequenceEqual(new[] { "flythrough" }))
        {
            FlyThrough();
            return 0;
        }
        if (!args.All(g => g == "cancel" || g == "esc" || TryTarget(g, out _, out _)))
        {
            Console.WriteLine(Usage);
            return 1;
        }
        GameScene.Build();
        foreach (Transform body in GameObject.FindGameObjectsWithTag("probe").Select(p => p.transform)
                     .Concat(Object.FindObjectsOfType<IdleRotator>().Select(p => p.transform))
                     .Concat(new[] { Object.FindObjectOfType<MessageCollisionDetector>().transform, Object.FindObjectOfType<Home>().transform }))
        {
            Console.WriteLine($"{body.gameObject.name} at {body.position}");
        }
        Run(4);
        foreach (string gesture in args)
        {
            Play(gesture);
            Report(gesture);
            if (Application.quitRequested)
            {
                Console.WriteLine("The game quit.");
                return 0;
            }
        }
        Run(15);
        Report("end");
        return 0;
    }

    static bool TryTarget(string gesture, out Vector3 target, out bool abort)
    {
        string[] parts = gesture.Split(',');
        target = Vector3.zero;
        abort = parts.Length == 3 && parts[2] == "abort";
        return (parts.Length == 2 || abort)
            && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out target.x)
            && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out target.y);
    }

    /// <summary>Runs frames for the given seconds, or until done says so, or until the game quits.</summary>
    public static void Run(float seconds, Func<bool> done = null)
    {
        for (float end = Time.time + seconds; Time.time < end - 1e-4f && !Application.quitRequested && !(done?.Invoke() ?? false);)
        {
            Host.Frame();
        }
    }

    /// <summary>Puts the pointer over a world point, as the main camera sees it now.</summary>
    public static void Point(Vector3 world)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// X,Y: press over the current probe, drag to (X,Y) over half a second, release, then run until no
    /// message is out (and a second more); X,Y,abort: right click 0.3 s after the release; cancel: press,
    /// move away and right click while aiming; esc: press Escape.
    /// </summary>
    public static void Play(string gesture)
    {
        if (gesture == "esc")
        {
            Input.PressKey(KeyCode.Escape);
            Host.Frame();
            return;
        }
        MessageSender sender = Object.FindObjectsOfType<MessageSender>().First(s => s.enabled);
        Vector3 from = sender.transform.position;
        bool shoots = TryTarget(gesture, out Vector3 target, out bool abort);
        if (!shoots)
        {
            target = from + new Vector3(10, 0);
        }
        Input.SetMouseButton(0, true);
        for (int i = 0; i <= 30; i++)
        {
            Point(from + (target - from) * (i / 30f));
            Host.Frame();
        }
        LineRenderer line = sender.GetComponent<LineRenderer>();
        Console.WriteLine($"{sender.gameObject.name} aims: line from {line.GetPosition(0)} to {line.GetPosition(1)}");
        if (shoots)
        {
            Point(target);
            Input.SetMouseButton(0, false);
            Host.Frame();
            Run(abort ? 0.3f : 0);
        }
        if (abort || !shoots)
        {
            Input.SetMouseButton(1, true);
            Host.Frame();
            Input.SetMouseButton(1, false);
            Input.SetMouseButton(0, false);
        }
        Run(10, () => Object.FindObjectOfType<SatMessage>() == null);
        Run(1);
    }

    static void Report(string label)
    {
        Console.WriteLine($"[{label}] t={Time.time:F1} s: satellites {GameController.satellites}, crashes {GameController.crashes}, misses {GameController.misses}");
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.text != "" && t.color.a * t.canvasRenderer.GetAlpha() > 0.005f))
        {
            Console.WriteLine($"  text \"{text.text.Replace("\n", "\\n")}\" alpha {text.color.a * text.canvasRenderer.GetAlpha():F2}");
        }
        Image screen = Object.FindObjectOfType<Image>();
        Console.WriteLine($"  screen {screen.color} alpha {screen.canvasRenderer.GetAlpha():F2}");
        Console.WriteLine("  music " + string.Join(", ", ZoomableCamera.music.parameters.OrderBy(p => p.Key).Select(p => $"{p.Key} {p.Value}"))
                          + (ZoomableCamera.music.stopped ? " (stopped)" : ""));
        Console.WriteLine($"  camera at {Camera.main.transform.position}, size {Camera.main.orthographicSize:F1}");
    }

    /// <summary>The zoom every half second until the laser arrives; then the mouse zoom, held 3 s and released 3 s.</summary>
    static void FlyThrough()
    {
        FlyThroughScene scene = FlyThroughScene.Build();
        Camera camera = scene.camera.GetComponent<Camera>();
        while (Time.time < 20 && (Time.time < 1.5f || Vector3.Distance(scene.laser.transform.position, scene.laser.EndPoint.transform.position) >= 1))
        {
            Run(0.5f);
            Console.WriteLine($"t={Time.time:F1} s: laser at {scene.laser.transform.position}, zoom {camera.orthographicSize:F1}");
        }
        Run(0.5f);
        Console.WriteLine($"arrived: zoom {camera.orthographicSize:F1}; switching to the mouse zoom camera");
        scene.camera.SwitchToMode<MouseZomCamera>();
        for (int i = 0; i < 12; i++)
        {
            Input.SetMouseButton(0, i < 6);
            Run(0.5f);
            Console.WriteLine($"t={Time.time:F1} s: left button {(i < 6 ? "held" : "up")}, zoom {camera.orthographicSize:F1}, camera x {camera.transform.position.x:F1}");
        }
    }
}
