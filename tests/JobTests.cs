/*
 * Xunit tests that build the game scene or the fly-through scene, drive them frame by frame
 * through Program and Host with simulated mouse and keys, and assert on texts and their alpha, the
 * camera, the music parameters and GameController's static counters. Game() zeroes those counters
 * and clears the SatMessage.OnMessageHit event before each build, because static state outlives a
 * scene. Test parallelization is turned off for the whole assembly, since every test shares the
 * static Host, Time and Input. Aim holds the left button while re-pointing each frame, and Near
 * compares vectors by distance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, through the scenes that example/ builds, then the rules they rest on.</summary>
public class JobTests
{
    /// <summary>The game scene after its first frames, with the game's static counters and listeners cleared.</summary>
    static GameScene Game()
    {
        // The counters are static, so without this reset the totals of an earlier test would leak
        // into this one's assertions.
        GameController.crashes = GameController.misses = GameController.satellites = 0;
        // Nulls the private static event's backing field by reflection, so handlers added by
        // earlier tests (as the relay test adds one) stop firing and counting.
        typeof(SatMessage).GetField("OnMessageHit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        GameScene scene = GameScene.Build();
        // A tenth of a second of frames, so the scene's Start methods have run before any test
        // looks at it.
        Program.Run(0.1f);
        return scene;
    }

    /// <summary>
    /// Yields -1 for a parameter that was never set, which lets tests assert that a sound never
    /// played at all.
    /// </summary>
    static float Music(string parameter) => ZoomableCamera.music.parameters.GetValueOrDefault(parameter, -1);

    /// <summary>Holds the left button with the pointer on target for the given seconds.</summary>
    static void Aim(Vector3 target, float seconds)
    {
        Input.SetMouseButton(0, true);
        // Whole frames run until Time.time reaches the end, so the hold may last a little past
        // seconds. The button is left down afterwards until the test releases it.
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Program.Point(target);
            Host.Frame();
        }
    }

    /// <summary>
    /// Compares by Euclidean distance, so a 0.01 tolerance allows a total offset of 0.01 across all
    /// three axes.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"{actual} is not near {expected}");

    [Fact]
    public void OpeningCyclesTheTitleUntilTheFirstAimThenShowsTheInstructionUntilTheFirstHit()
    {
        GameScene scene = Game();
        // Three seconds with no input: the title text must be fully visible.
        Program.Run(3);
        Assert.Equal("The Last Voyage", scene.controlText.text);
        Assert.Equal(1, scene.controlText.canvasRenderer.GetAlpha(), 2);
        // Ten seconds of aiming switch the text to the instruction, still fully visible, and the
        // opening zoom is running.
        Aim(new Vector3(0, 40), 10);
        Assert.True(SimpleZoomOut.running);
        Assert.Equal("Click and Drag to Transmit", scene.controlText.text);
        Assert.Equal(1, scene.controlText.canvasRenderer.GetAlpha(), 2);
        // Releasing the button fires; three seconds later the instruction has faded to 0.
        Input.SetMouseButton(0, false);
        Program.Run(3);
        Assert.Equal(0, scene.controlText.canvasRenderer.GetAlpha(), 2);
    }

    [Fact]
    public void FirstHitDuringTheSwitchToTheInstructionStillHidesTheText()
    {
        GameScene scene = Game();
        // Fires at once, while the title is still switching to the instruction; the text must
        // still end fully hidden.
        Program.Play("0,40");
        Program.Run(4);
        Assert.Equal(0, scene.controlText.canvasRenderer.GetAlpha(), 2);
    }

    [Theory]
    [InlineData(10, -10)]
    [InlineData(2, -5)]
    public void FirstBlockAndFirstRelayEachShowTheirHintOnceBelowWhatWasHit(float planetScale, float hintY)
    {
        GameScene scene = Game();
        scene.redPlanet.localScale = new Vector3(planetScale, planetScale, planetScale);
        // The same shot twice at the red planet at 30,0 must leave a single blocking hint, because
        // each hint shows only once.
        Program.Play("30,0");
        Program.Play("30,0");
        FadingText blocked = Assert.Single(Object.FindObjectsOfType<FadingText>());
        Assert.Equal("Transmissions are Blocked by Celestial Obstacles", blocked.GetComponent<Text>().text);
        // The hint's height follows the planet's scale: y -10 for scale 10 and y -5 for scale 2.
        Near(new Vector3(30, hintY), blocked.transform.position);
        // This shot reaches the relay at 0,40, and its hint appears at y 35, below the relay.
        Program.Play("0,40");
        Text goal = Object.FindObjectsOfType<FadingText>().Single(t => t != blocked).GetComponent<Text>();
        Assert.Equal("Send the Message to Earth", goal.text);
        Near(new Vector3(0, 35), goal.transform.position);
        // The hint starts near 0.33 alpha, reaches 1 by 2.2 s, is fading between 0.3 and 0.6 after
        // 4 more seconds, and is gone after another 2.
        Assert.Equal(0.33f, goal.canvasRenderer.GetAlpha(), 1);
        Program.Run(2.2f);
        Assert.Equal(1, goal.canvasRenderer.GetAlpha(), 2);
        Program.Run(4);
        Assert.InRange(goal.canvasRenderer.GetAlpha(), 0.3f, 0.6f);
        Program.Run(2);
        Assert.Empty(Object.FindObjectsOfType<FadingText>());
    }

    [Fact]
    public void PressAimsTheProbeReleaseSendsAMessageAndRightClickCancels()
    {
        GameScene scene = Game();
        LineRenderer line = scene.start.GetComponent<LineRenderer>();
        // Aiming at 40,0 turns the probe's up to +x, and the line runs from the probe to about the
        // pointer.
        Aim(new Vector3(40, 0), 0.2f);
        Near(new Vector3(1, 0), scene.start.transform.up);
        Near(new Vector3(1, 0), line.GetPosition(0));
        Near(new Vector3(40, 0), line.GetPosition(1), 0.5f);
        Input.SetMouseButton(0, false);
        // One frame after release the message exists at the origin and the probe is disabled until
        // the message is handed back.
        Host.Frame();
        SatMessage message = Object.FindObjectOfType<SatMessage>();
        Assert.False(scene.start.enabled);
        Near(Vector3.zero, message.transform.position);
        Program.Run(0.3f);
        Assert.True(message.transform.position.x > 5);
        // Runs up to 3 s, stopping early once the message is destroyed (its bool turns false).
        Program.Run(3, () => !message);

        IdleSpinner spinner = scene.start.GetComponent<IdleSpinner>();
        // The spinner is disabled first, so its re-enabling proves that the right-click cancel
        // restored it.
        spinner.enabled = false;
        Aim(new Vector3(0, -20), 0.2f);
        Input.SetMouseButton(1, true);
        Host.Frame();
        Assert.False(scene.start.IsAiming());
        Assert.True(spinner.enabled);
        // Cancelling collapses the aim line to a single point.
        Assert.Equal(line.GetPosition(0), line.GetPosition(1));
    }

    [Fact]
    public void MessageFliesAtItsVelocityAndRelaysToTheProbeItReaches()
    {
        GameScene scene = Game();
        int hits = 0;
        SatMessage.OnMessageHit += (obj, success) => hits++;
        Aim(new Vector3(0, 40), 0.1f);
        Input.SetMouseButton(0, false);
        Program.Run(0.5f);
        // Expected velocity is (0, 40 × 0.333 × 3) = (0, 39.96), with a 0.5 tolerance.
        Near(new Vector3(0, 40 * .333f * 3), Object.FindObjectOfType<SatMessage>().GetCurrentVelocity(), 0.5f);
        Assert.Equal(1, Music("Shot"));
        Program.Run(1.5f);
        // Reaching the relay counts one satellite, fires OnMessageHit once, enables the relay,
        // resets "Shot" and moves the camera to the relay at z -10.
        Assert.Equal(1, GameController.satellites);
        Assert.Equal(1, hits);
        Assert.True(scene.relay.enabled);
        Assert.Equal(0, Music("Shot"));
        Near(new Vector3(0, 40, -10), scene.camera.transform.position, 1);
        // The relay's ring is the only particle system: blue, size 7, centred on the relay.
        ParticleSystem ring = Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
        Assert.Equal(Color.blue, ring.startColor);
        Assert.Equal(7, ring.startSize);
        Near(scene.relay.transform.position, ring.transform.position);
    }

    [Theory]
    [InlineData("30,0", 1, 0)]
    [InlineData("-10,0", 0, 1)]
    [InlineData("-10,0,abort", 0, 0)]
    public void BlockLifetimeAndRightClickEachCountThemselvesAndHandTheMessageBack(string gesture, int crashes, int misses)
    {
        GameScene scene = Game();
        // Standard error is captured during the gesture and restored before any assertion, so that
        // any logged error fails the test.
        System.IO.TextWriter stderr = System.Console.Error, errors = new System.IO.StringWriter();
        System.Console.SetError(errors);
        Program.Play(gesture);
        System.Console.SetError(stderr);
        Assert.Empty(errors.ToString());
        // Compares all three counters at once: a crash and a miss each count only themselves, and
        // an abort counts neither.
        Assert.Equal((0, crashes, misses), (GameController.satellites, GameController.crashes, GameController.misses));
        Assert.True(scene.start.enabled);
        Assert.Null(Object.FindObjectOfType<SatMessage>());
        Assert.Equal(0, Music("Shot"));
        // A red burst of size 70 exists only after a crash.
        Assert.Equal(crashes == 1, Object.FindObjectsOfType<ParticleSystem>().Any(p => p.startColor.Equals(Color.red) && p.startSize == 70));
        // "Hit Planet" is set to 1 by a crash and back to 0 within 1.3 s; it stays -1 when nothing
        // was hit.
        Assert.Equal(crashes == 1 ? 1 : -1, Music("Hit Planet"));
        Program.Run(1.3f);
        Assert.Equal(crashes == 1 ? 0 : -1, Music("Hit Planet"));
    }

    [Fact]
    public void MessageOnCourseForHomeStartsTheEndingAndTheScoreIsTyped()
    {
        GameScene scene = Game();
        Program.Play("0,40");
        Program.Play("150,40");
        // Reaching Earth sets "EndGame" to 1 and "Shot" to 0, stops the music and fades in a white
        // screen.
        Assert.Equal((1, 0), (Music("EndGame"), Music("Shot")));
        Assert.True(scene.music.stopped);
        Assert.Equal(Color.white, scene.screen.color);
        Assert.Equal(0.5f, scene.screen.canvasRenderer.GetAlpha(), 1);
        Program.Run(2.5f);
        // The arguments are reversed on purpose: it checks that the full phrase starts with the
        // text typed so far, i.e. the text is a prefix while typing is still under way.
        Assert.StartsWith(scene.home.uiText.text, "Transmission received");
        Assert.InRange(scene.home.uiText.text.Length, 2, 20);
        Program.Run(10);
        // After ten more seconds the full text is typed, showing a score of 50.
        Assert.Equal("Transmission received. Earth has heard us.\nScore: 50", scene.home.uiText.text);
        Assert.Equal(Color.black, scene.home.uiText.color);
        Assert.Equal(1, scene.home.creditsText[0].canvasRenderer.GetAlpha());
        Near(new Vector3(150, 40, -10), scene.camera.transform.position, 0.1f);
    }

    [Theory]
    [InlineData("150,58")]
    [InlineData("70,40")]
    public void MessageCrossingEarthsTriggerOffCourseOrTooSlowStartsNoEnding(string gesture)
    {
        Game();
        Program.Play("0,40");
        // Each gesture reaches Earth's trigger, either off course or too slow: no ending starts,
        // and it counts one miss.
        Program.Play(gesture);
        Assert.Equal(-1, Music("EndGame"));
        Assert.Equal(1, GameController.misses);
    }

    [Theory]
    [InlineData(2, 1, 70)]
    [InlineData(7, 0, 60)]
    public void ScoreCountsAgainstTheProbesCountedAtStart(int satellites, int crashes, int score)
    {
        // A bare scene with a controller and five probes, with no GameScene.Build.
        Host.NewScene();
        new GameObject("Game Controller", typeof(GameController));
        for (int i = 0; i < 5; i++)
        {
            // The senders are disabled but still counted, since the stub's FindObjectsOfType
            // returns components whether enabled or not.
            new GameObject("Probe", typeof(MessageSender)).GetComponent<MessageSender>().enabled = false;
        }
        Host.Frame();
        (GameController.satellites, GameController.crashes, GameController.misses) = (satellites, crashes, 0);
        // With five probes counted, 2 satellites and 1 crash score 70, while 7 satellites and no
        // crashes score 60.
        Assert.Equal(score, GameController.Score());
    }

    [Fact]
    public void StartHidesTheCursorAndMakesTheSfxEmitterAndEscapeQuits()
    {
        // Made visible first, so the assertion proves that Start hid the cursor.
        Cursor.visible = true;
        Game();
        Assert.False(Cursor.visible);
        Assert.True(ZoomableCamera.SFX);
        Program.Play("esc");
        Assert.True(Application.quitRequested);
    }

    [Theory]
    [InlineData(100, 18)]
    [InlineData(5, 5)]
    public void CameraFollowsTheProbeLeadingItsAimClampedPerAxis(float verticalClamp, float leadY)
    {
        GameScene scene = Game();
        scene.camera.GetComponent<ZoomableCamera>().verticalClamp = verticalClamp;
        Aim(new Vector3(40, 40), 0.5f);
        // Half a second in, the camera is still moving: its x lies between 1 and 12.
        Assert.InRange(scene.camera.transform.position.x, 1, 12);
        Aim(new Vector3(40, 40), 1.5f);
        // After two seconds it settles at x 18 and leads upward by 18, or by only 5 when the
        // vertical clamp is 5.
        Near(new Vector3(18, leadY, -10), scene.camera.transform.position, 0.5f);
    }

    [Theory]
    [InlineData(110, 0, 0)]
    [InlineData(200, 1, 0)]
    [InlineData(400, 1, 1)]
    public void MusicPhasesFollowTheCamerasDistanceToEarth(int threshold, float phase1, float phase2)
    {
        GameScene scene = Game();
        scene.camera.GetComponent<ZoomableCamera>().musicPhaseDistThreshold = threshold;
        Host.Frame();
        // The threshold decides which phases are on: 110 sets neither, 200 sets phase 1, and 400
        // sets both.
        Assert.Equal((phase1, phase2), (Music("Phase 1"), Music("Phase 2")));
    }

    [Fact]
    public void OpeningZoomFollowsItsCurveFromTheFirstAimAndHoldsItsEnd()
    {
        GameScene scene = Game();
        Assert.Equal(20, scene.camera.orthographicSize);
        Aim(new Vector3(0, 40), 2);
        // The size goes from 20 to about 35 after 2 s of aiming and holds 50 after 5 s; the zoom
        // then disables itself.
        Assert.InRange(scene.camera.orthographicSize, 34, 36);
        Aim(new Vector3(0, 40), 3);
        Assert.Equal(50, scene.camera.orthographicSize);
        Assert.False(scene.camera.GetComponent<SimpleZoomOut>().enabled);
    }

    [Fact]
    public void ZoomCurveScalesItsInputAndOutputAndMeasuresItsLengthInInput()
    {
        CameraZoomCurve curve = GameScene.Curve((0, 0), (2, 10));
        (curve.InputScale, curve.OutputScale, curve.Shift) = (4, 3, 1);
        Assert.Equal(16, curve.evaluate(0.25f));
        // The expected 0.5 equals the last key time, 2, over InputScale, 4. A curve with no keys
        // must give length 0 rather than fail.
        Assert.Equal(0.5f, curve.GetLength());
        Assert.Equal(0, new CameraZoomCurve { ZoomOutCurve = new AnimationCurve() }.GetLength());
    }

    [Fact]
    public void MouseZoomCameraZoomsOutAndDriftsWhileHeldThenZoomsBackIn()
    {
        FlyThroughScene scene = FlyThroughScene.Build();
        Camera camera = scene.camera.GetComponent<Camera>();
        Program.Run(6);
        // Switching to this mode must disable tracking.
        scene.camera.SwitchToMode<MouseZomCamera>();
        Assert.False(scene.tracking.enabled);
        Input.SetMouseButton(0, true);
        // While held, the size is about 20 after 1 s and 29.5–30 after 3 s, and the camera drifts.
        // After release it returns to about 10 within 3 s.
        Program.Run(1);
        Assert.InRange(camera.orthographicSize, 19, 21);
        Assert.True(camera.transform.position.x > -29);
        Program.Run(2);
        Assert.InRange(camera.orthographicSize, 29.5f, 30);
        Input.SetMouseButton(0, false);
        Program.Run(3);
        Assert.InRange(camera.orthographicSize, 10, 10.2f);
    }

    [Theory]
    [InlineData(-30, 20)]
    [InlineData(35, 40)]
    public void TrackingZoomFollowsTheLaserToTheProbeNearestTheCameraThenReturns(float cameraX, float zoom)
    {
        FlyThroughScene scene = FlyThroughScene.Build();
        Camera camera = scene.camera.GetComponent<Camera>();
        // The camera's start x decides the nearest probe, and so the zoom: about 20 from x -30 and
        // about 40 from x 35. After 6 s it is back at 10.
        camera.transform.position = new Vector3(cameraX, 0, -10);
        Program.Run(2);
        Assert.InRange(camera.orthographicSize, zoom - 1, zoom + 1);
        Program.Run(4);
        Assert.Equal(10, camera.orthographicSize);
    }

    [Fact]
    public void OrbitingProbeCirclesItsPlanetFromItsStartingAngleInARandomDirection()
    {
        GameScene scene = Game();
        OrbitComponent orbit = scene.orbiter.GetComponent<OrbitComponent>();
        Program.Run(2);
        // Expected angle one frame back: it starts at π/2 (straight above the body) with radius
        // 15, and the angular speed is 0.3 in either sign.
        float angle = System.MathF.PI / 2 - orbit.orbitalPeriod * (Time.time - Time.deltaTime);
        Near(orbit.targetBody.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * 15, scene.orbiter.transform.position);
        Assert.Equal(0.3f, Mathf.Abs(orbit.orbitalPeriod));
        // Thirty moons with a random direction; both signs are expected among them, so a coin that
        // never varies fails.
        OrbitComponent[] moons = Enumerable.Range(0, 30).Select(i => new GameObject("Moon", typeof(OrbitComponent)).GetComponent<OrbitComponent>()).ToArray();
        foreach (OrbitComponent moon in moons)
        {
            (moon.targetBody, moon.RandomDirection) = (orbit.targetBody, true);
        }
        Host.Frame();
        Assert.Contains(moons, m => m.orbitalPeriod > 0);
        Assert.Contains(moons, m => m.orbitalPeriod < 0);
    }

    [Fact]
    public void ProbesSpinAboutZAndPlanetsTurn()
    {
        GameScene scene = Game();
        scene.redPlanet.GetComponent<IdleRotator>().idleRotSpeed = 90;
        Program.Run(1);
        Vector3 up = scene.start.transform.up;
        Assert.Equal(0, up.z, 4);
        // The probe's up stays in the XY plane and turns at 20 degrees a second about Z.
        Assert.InRange(Mathf.Atan2(-up.x, up.y) * 180 / System.MathF.PI, 20 * Time.time - 1, 20 * Time.time + 1);
        // With the planet set to turn at 90, after one second up and right together differ from
        // the unrotated axes by more than 0.5.
        Assert.True((scene.redPlanet.up - Vector3.up).magnitude + (scene.redPlanet.right - Vector3.right).magnitude > 0.5f);
    }

    [Fact]
    public void BeaconShowsItsStartStateForTheDelayThenAlternatesEveryPeriod()
    {
        GameScene scene = Game();
        // Expected beacon state at each time: off until 0.2 s, then alternating every half second,
        // with the light and the sprite kept in step.
        foreach (var (until, on) in new[] { (0.2f, false), (0.5f, true), (1.0f, false), (1.5f, true) })
        {
            Program.Run(until - Time.time);
            Assert.Equal(on, scene.start.GetComponent<Light>().enabled);
            Assert.Equal(on, scene.start.GetComponent<SpriteRenderer>().enabled);
        }
    }
}
