/*
 * Runs the opening tutorial and the one-off hint texts for the first transmissions. Start caches
 * the tutorial label and the camera zoom, hooks two hint handlers onto the static
 * SatMessage.OnMessageHit event, and launches OpeningRoutine. That routine loops the title and
 * control text until the player starts aiming with playerStart, switches to the control
 * instruction, starts the zoom-out, and fades the label once any message reports a hit. The goal
 * hint appears under the first satellite reached and the obstacle hint under the first thing
 * struck; each handler unsubscribes itself so it fires once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CinematicDirector : MonoBehaviour
{
    public MessageSender playerStart;
    public Transform TutorialCanvas;
    public GameObject FadingTextTemplate;

    private Graphic controlText;
    private bool firstShot;
    private SimpleZoomOut zoomOut;
    // Start is called before the first frame update
    void Start()
    {
        // Requires a child named "controlText" under TutorialCanvas that has a Graphic; the same
        // object must also carry a Text, which the routines below fetch with GetComponent.
        controlText = TutorialCanvas.Find("controlText").GetComponent<Graphic>();
        zoomOut = Camera.main.GetComponent<SimpleZoomOut>();

        SatMessage.OnMessageHit += DisplayGoalText;
        SatMessage.OnMessageHit += DisplayObstacleText;
        Debug.Log("START DIRECTOR");
        PlayOpening();
    }

    public void PlayOpening()
    {
        StartCoroutine(OpeningRoutine());
    }

    /// <summary>
    /// Loops forever until OpeningRoutine stops it with StopCoroutine. Each text fades in over 3 s,
    /// waits 0.2 s, fades out over 3 s and waits 0.2 s, so a full cycle of both texts lasts 12.8 s.
    /// </summary>
    IEnumerator CycleIntroText()
    {
        while (true)
        {
            float fadeTime = 3.0f;
            float extraWait = 0.2f;
            {
                controlText.GetComponent<Text>().text = "The Last Voyage";
                controlText.CrossFadeAlpha(1, fadeTime, false);
                yield return new WaitForSeconds(fadeTime + extraWait);
                controlText.CrossFadeAlpha(0, fadeTime, false);
                yield return new WaitForSeconds(fadeTime + extraWait);
            }
            {
                controlText.GetComponent<Text>().text = "Click and Drag to Transmit";
                controlText.CrossFadeAlpha(1, fadeTime, false);
                yield return new WaitForSeconds(fadeTime + extraWait);
                controlText.CrossFadeAlpha(0, fadeTime, false);
                yield return new WaitForSeconds(fadeTime + extraWait);
            }
        }
    }

    public IEnumerator SwitchToInstruction()
    {
        float fadeTime = 3.0f;
        float extraWait = 0.2f;
        // Skips the fade-out when the instruction is already showing, so the label is not blanked
        // only to be rewritten with the same words.
        if (controlText.GetComponent<Text>().text != "Click and Drag to Transmit")
        {
            controlText.CrossFadeAlpha(0, fadeTime, false);
            yield return new WaitForSeconds(fadeTime + extraWait);
        }
        controlText.GetComponent<Text>().text = "Click and Drag to Transmit";
        controlText.CrossFadeAlpha(1, fadeTime, false);
    }


    public IEnumerator OpeningRoutine()
    {
        //First, put up "tutorial text" for sending a message
        playerStart.enabled = false;
        // Starts the label at zero alpha so the first CrossFadeAlpha in CycleIntroText fades it in
        // from invisible.
        controlText.GetComponent<CanvasRenderer>().SetAlpha(0);

        // Flags the first hit of any kind, because the arguments are ignored and a crash counts
        // the same as a successful relay. A message that simply runs out of lifetime raises no
        // hit, so it leaves the flag unset.
        SatMessage.HitEvent FirstShotEvent = (Transform obj, bool success) =>
        {
            firstShot = true;
        };
        SatMessage.OnMessageHit += FirstShotEvent;

        Coroutine loopingIntro = StartCoroutine(CycleIntroText());

        Camera.main.GetComponent<ZoomableCamera>().SetTarget(playerStart.gameObject);
        // Re-enabled only after the intro loop and camera target are set up, so aiming cannot
        // begin before the tutorial text is running.
        playerStart.enabled = true;

        // IsAiming turns true on the first left-press. Stopping the loop here does not cancel a
        // CrossFadeAlpha already in progress, because the Graphic runs that fade on its own.
        yield return new WaitUntil(playerStart.IsAiming);
        StopCoroutine(loopingIntro);
        Coroutine instruction = StartCoroutine(SwitchToInstruction());

        zoomOut.StartZoom();

        yield return new WaitUntil(() => firstShot);
        SatMessage.OnMessageHit -= FirstShotEvent;
        // Stopping the instruction coroutine here keeps it from rewriting the label after the
        // final fade below if it is still waiting out its fade-out.
        StopCoroutine(instruction);

        controlText.CrossFadeAlpha(0, 1.5f, false);

    }

    public void DisplayGoalText(Transform obj, bool success)
    {
        // Only a successful relay shows the goal hint; failures are handled by
        // DisplayObstacleText.
        if (!success)
        {
            return;
        }

        // Unsubscribing here means the hint appears only on the first successful hit.
        SatMessage.OnMessageHit -= DisplayGoalText;

        StartCoroutine(GoalTextRoutine(obj));
    }

    public IEnumerator GoalTextRoutine(Transform obj)
    {
        GameObject instance = Instantiate(FadingTextTemplate, Vector3.zero, Quaternion.identity);
        FadingText txt = instance.GetComponent<FadingText>();
        // Places the label 5 world units below the satellite that received the message.
        txt.GetComponent<RectTransform>().position = obj.position + Vector3.down * 5;
        txt.Set("Send the Message to Earth");
        txt.FadeIn(3);

        // The text fades in over 3 s, stays at full alpha for 2 s, then fades out over 4 s and is
        // destroyed when that fade ends.
        yield return new WaitForSeconds(5);
        txt.FadeOut(4, true);
    }

    public void DisplayObstacleText(Transform obj, bool success)
    {
        if (success)
        {
            return;
        }

        SatMessage.OnMessageHit -= DisplayObstacleText;

        StartCoroutine(ObstacleTextRoutine(obj));
    }

    public IEnumerator ObstacleTextRoutine(Transform obj)
    {
        GameObject instance = Instantiate(FadingTextTemplate, Vector3.zero, Quaternion.identity);
        FadingText txt = instance.GetComponent<FadingText>();
        // Vector3.Min works per component, so y becomes the lower of -5 and -scale.y. An obstacle
        // with y scale 8 puts the text 8 units below it, while one with scale 2 still puts it 5
        // units below.
        Vector3 downVector = Vector3.Min(Vector3.down*5,Vector3.down*obj.localScale.y);
        txt.GetComponent<RectTransform>().position = obj.position + downVector;
        txt.Set("Transmissions are Blocked by Celestial Obstacles");
        txt.FadeIn(3);

        yield return new WaitForSeconds(5);
        txt.FadeOut(4, true);
    }
}
