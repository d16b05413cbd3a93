/*
 * Builds two scenes in code for the host program to run, each from GameObjects given components
 * and wired through their fields. Each Build begins with Host.NewScene, which marks the previous
 * scene's objects destroyed and restarts the clock and input, so building a scene throws away the
 * one that ran before. GameScene lays out planets, Earth with Home as its inner collider, and
 * three probes that share one message template, and adds a tutorial canvas, a fade screen and end
 * texts. Body, Probe and UIText make the repeated objects. Curve builds the linear zoom curves
 * that both scenes use.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene, built in code as the engine would load it: what the scripts look up, with values
/// such that straight shots relay the message from Probe A to Probe B and from there to Home.
/// </summary>
public class GameScene
{
    public Camera camera;
    public StudioEventEmitter music;
    /// <summary>
    /// Probe leaves every sender disabled and Build enables only start, so Program.Play, which
    /// shoots from the first enabled MessageSender, begins at Probe A.
    /// </summary>
    public MessageSender start, relay, orbiter;
    public Transform redPlanet;
    public MessageCollisionDetector earth;
    public Home home;
    public Text controlText;
    public Image screen;

    public static GameScene Build()
    {
        // This must come before any object is made, because NewScene clears the host's object
        // lists and would drop anything created earlier.
        Host.NewScene();
        var scene = new GameScene();
        // Camera.main looks for the MainCamera tag, and Program.Point maps world points to the
        // pointer through this camera; with the camera at x 0, y 0, a world point at the origin
        // lands at the screen centre.
        var camera = new GameObject("Main Camera", typeof(SimpleZoomOut)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        scene.camera = camera.GetComponent<Camera>();
        scene.camera.orthographicSize = 20;
        // The stub's linear Evaluate turns these keys into 20 at 0, 35 at 2 and 50 from 4 on, so
        // the size of 20 set above matches the curve's start.
        camera.GetComponent<SimpleZoomOut>().ZoomCurve = Curve((0, 20), (4, 50));

        var controller = new GameObject("Game Controller", typeof(GameController), typeof(StudioEventEmitter)) { tag = "GameController" };
        scene.music = controller.GetComponent<StudioEventEmitter>();

        var space = new GameObject("Space").transform;
        scene.redPlanet = Body("Red Planet", new Vector3(30, 0), 10, null, typeof(IdleRotator));
        Transform grayPlanet = Body("Gray Planet", new Vector3(-40, -30), 8, space, typeof(IdleRotator));
        Transform earth = Body("Earth", new Vector3(150, 40), 1, space, typeof(MessageCollisionDetector));
        earth.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        earth.GetComponent<SphereCollider>().radius = 20;
        // Home shares Earth's centre as its child, and its radius-4 collider becomes Earth's
        // InnerSphere inside Earth's radius-20 one.
        Transform home = Body("Home", earth.position, 1, earth, typeof(Home));
        home.GetComponent<SphereCollider>().radius = 4;
        scene.earth = earth.GetComponent<MessageCollisionDetector>();
        scene.earth.InnerSphere = home.GetComponent<SphereCollider>();

        // A single template serves all three probes, since Probe hands each one this object's
        // ParticleSystem as msgPrefab.
        var message = new GameObject("Message", typeof(ParticleSystem), typeof(SatMessage), typeof(SphereCollider)) { isTemplate = true };
        message.GetComponent<SatMessage>().moveSpeed = 3;
        new GameObject("Impact Ring", typeof(ParticleSystem)).transform.parent = message.transform;
        // Probe B sits straight above Probe A, at (0,0) and (0,40), and Earth at (150,40) is level
        // with Probe B, so the gestures 0,40 and then 150,40 are straight lines.
        scene.start = Probe("Probe A", new Vector3(0, 0), space, message);
        scene.relay = Probe("Probe B", new Vector3(0, 40), space, message);
        scene.orbiter = Probe("Probe C", new Vector3(-40, -15), space, message);
        // Probe C starts 15 units above its target body, Gray Planet, at (-40,-15) against
        // (-40,-30).
        scene.orbiter.GetComponent<OrbitComponent>().targetBody = grayPlanet;
        scene.orbiter.GetComponent<OrbitComponent>().orbitalPeriod = 0.3f;
        scene.orbiter.GetComponent<OrbitComponent>().RandomDirection = true;
        scene.start.enabled = true;

        var canvas = new GameObject("Tutorial Canvas", typeof(RectTransform));
        scene.controlText = UIText("controlText", "", Color.white);
        // UIText makes root objects, so the text is moved under the canvas the director receives.
        scene.controlText.transform.parent = canvas.transform;
        var fadingText = new GameObject("Fading Text", typeof(RectTransform), typeof(Text), typeof(FadingText)) { isTemplate = true };
        var director = new GameObject("Cinematic Director", typeof(CinematicDirector)).GetComponent<CinematicDirector>();
        director.playerStart = scene.start;
        director.TutorialCanvas = canvas.transform;
        director.FadingTextTemplate = fadingText;

        scene.screen = new GameObject("Fade Screen", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        // White with zero alpha: Report prints its colour and renderer alpha. End Text and Credits
        // also start with colour alpha 0, and Report lists a text only when colour alpha times
        // renderer alpha exceeds 0.005.
        scene.screen.color = new Color(1, 1, 1, 0);
        scene.home = home.GetComponent<Home>();
        scene.home.FadeOutDuration = 2;
        scene.home.uiText = UIText("End Text", "Transmission received. Earth has heard us.", new Color(0, 0, 0, 0));
        scene.home.creditsText = new[] { UIText("Credits", "Thanks for playing", new Color(0, 0, 0, 0)) };
        return scene;
    }

    static Transform Body(string name, Vector3 position, float scale, Transform parent, params System.Type[] scripts)
    {
        // A SphereCollider comes first for every body. An empty scripts list, as for the Dish,
        // gives a body with only the collider.
        var body = new GameObject(name, scripts.Prepend(typeof(SphereCollider)).ToArray()).transform;
        body.position = position;
        body.localScale = new Vector3(scale, scale, scale);
        body.parent = parent;
        return body;
    }

    static MessageSender Probe(string name, Vector3 position, Transform parent, GameObject message)
    {
        var probe = new GameObject(name, typeof(MessageSender), typeof(IdleSpinner), typeof(LineRenderer), typeof(BlinkingLight)) { tag = "probe" };
        probe.transform.position = position;
        probe.transform.parent = parent;
        // The Dish is a child body centred on the probe, with a radius-2 collider.
        Body("Dish", position, 1, probe.transform).GetComponent<SphereCollider>().radius = 2;
        probe.GetComponent<IdleSpinner>().idleRotSpeed = 20;
        probe.GetComponent<BlinkingLight>().Period = 0.5f;
        probe.GetComponent<BlinkingLight>().Delay = 0.25f;
        var sender = probe.GetComponent<MessageSender>();
        sender.msgPrefab = message.GetComponent<ParticleSystem>();
        sender.msgEmissionOffset = new Vector2(0, 1);
        sender.enabled = false;
        return sender;
    }

    /// <summary>
    /// Makes a root object; callers parent it where it is needed.
    /// </summary>
    static Text UIText(string name, string content, Color color)
    {
        var text = new GameObject(name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        text.text = content;
        text.color = color;
        return text;
    }

    /// <summary>
    /// Keys must be in rising time order, because the stub's Evaluate scans them in sequence.
    /// </summary>
    public static CameraZoomCurve Curve(params (float time, float value)[] keys) => new CameraZoomCurve
    {
        ZoomOutCurve = new AnimationCurve(keys.Select(k => new Keyframe(k.time, k.value)).ToArray()),
        InputScale = 1,
        OutputScale = 1,
    };
}

/// <summary>
/// The fly-through scene: a laser flies from one probe to another while TrackingZoomCamera zooms on
/// its distance; MouseZomCamera waits disabled on the same camera.
/// </summary>
public class FlyThroughScene
{
    public ZoomableCamera camera;
    public TrackingZoomCamera tracking;
    public MouseZomCamera mouse;
    public DummyCamera laser;

    public static FlyThroughScene Build()
    {
        Host.NewScene();
        var scene = new FlyThroughScene();
        var camera = new GameObject("Main Camera", typeof(TrackingZoomCamera), typeof(MouseZomCamera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(-30, 0, -10);
        scene.camera = camera.GetComponent<ZoomableCamera>();
        scene.tracking = camera.GetComponent<TrackingZoomCamera>();
        scene.tracking.ZoomInLimit = 10;
        // Linear from 0 to 40 over inputs 0 to 80, so 40 gives 20, and the value holds at 40
        // beyond 80.
        scene.tracking.ZoomCurve = GameScene.Curve((0, 0), (80, 40));
        scene.mouse = camera.GetComponent<MouseZomCamera>();
        // Stays off until Program.FlyThrough calls SwitchToMode<MouseZomCamera>. Its curve below
        // gives 10 at 1 and 20 from 2 on.
        scene.mouse.enabled = false;
        scene.mouse.MinZoom = 10;
        scene.mouse.ZoomOutCurve = GameScene.Curve((0, 0), (2, 20));
        scene.mouse.TranslationSpeed = 1;

        var from = new GameObject("Probe 1") { tag = "probe" };
        // The two probes are 80 units apart on the x axis, and the camera starts at x -30, near
        // the first probe.
        from.transform.position = new Vector3(-40, 0);
        var to = new GameObject("Probe 2") { tag = "probe" };
        to.transform.position = new Vector3(40, 0);
        new GameObject("Earth", typeof(MessageCollisionDetector)).transform.position = new Vector3(200, 0);

        scene.laser = new GameObject("Laser", typeof(DummyCamera)).GetComponent<DummyCamera>();
        scene.laser.StartingPoint = from;
        scene.laser.EndPoint = to;
        // The links run both ways: the laser holds both camera modes, and the tracking mode holds
        // the laser's object, set on the last line.
        scene.laser.ZoomableCamera = scene.tracking;
        scene.laser.MouseCam = scene.mouse;
        scene.laser.Speed = 20;
        scene.tracking.laser = scene.laser.gameObject;
        return scene;
    }
}
