/*
 * Keeps game statistics in static counters and drives FMOD music parameters for transmit, crash
 * and end-of-game events through ZoomableCamera's emitters. Start stores the running instance so
 * the static Crash can start a coroutine, and counts MessageSender objects to fix the satellite
 * total that Score uses.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    public static int crashes;
    public static int misses;
    public static int satellites;
    public static int score;
    const int scoreMult = 10;
    static int totalSatellites;
    static GameController ME;


    void Start()
    {
        ME = this;
        // Counted once at start, so senders created later are not included.
        totalSatellites = FindObjectsOfType<MessageSender>().Length;
        Debug.Log(totalSatellites + " probes detected on start");
        // The new empty object exists only to hold the emitter handed to ZoomableCamera.
        GameObject eventEmitter = new GameObject();
        eventEmitter.AddComponent<StudioEventEmitter>();
        ZoomableCamera.SFX = eventEmitter.GetComponent<StudioEventEmitter>();
        Cursor.visible = false;
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public static void EndGame()
    {
        ZoomableCamera.music.SetParameter("EndGame", 1);
        ZoomableCamera.music.SetParameter("Shot", 0);
        ZoomableCamera.music.Stop();
    }

    public static void Transmit()
    {
        ZoomableCamera.music.SetParameter("Shot", 1);
    }
    public static void EndTransmit()
    {
        ZoomableCamera.music.SetParameter("Shot", 0);
    }

    static float crashDuration = 1;
    public static void Crash(float _crashDuration)
    {
        // Start must run before this, since the coroutine runs on the stored instance.
        crashDuration = _crashDuration;
        ME.StartCoroutine(CrashCoroutine());
    }
    public static System.Collections.IEnumerator CrashCoroutine()
    {
        Debug.Log("crashing");
        crashes++;
        ZoomableCamera.music.SetParameter("Hit Planet", 1);
        // "Hit Planet" stays at 1 for the requested duration.
        yield return new WaitForSeconds(crashDuration);
        ZoomableCamera.music.SetParameter("Hit Planet", 0);
        Debug.Log("finished crashing");
    }
    public static int Score()
    {
        // With 5 satellites, 2 remaining, 1 crash and 0 misses, the result is (3-1-0+5)*10 = 70;
        // the clamp keeps the first term at least 1.
        score = (Mathf.Clamp(totalSatellites - satellites, 1, totalSatellites) - crashes - misses + totalSatellites) * scoreMult;

        Debug.Log("Score: " + score);
        Debug.Log("Crashes: " + crashes);
        Debug.Log("Misses: " + misses);
        Debug.Log("Satellites: " + satellites);
        return score;
    }

}
