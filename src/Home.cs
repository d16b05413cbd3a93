/*
 * Handles the end of the game at the home target. When the parent's MessageCollisionDetector
 * predicts that a message will arrive, GameController.EndGame is called. When a message actually
 * arrives, SatMessage calls EndGame here, which fades an Image to white, types out the end text
 * with the score, and then fades in the credits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Home : MonoBehaviour
{
    public float FadeOutDuration;
    public Text uiText;
    public Text[] creditsText;

    // Start is called before the first frame update
    void Start()
    {
        // A MessageCollisionDetector must be on the parent object; without one, GetComponent
        // returns null and this subscription throws.
        transform.parent.GetComponent<MessageCollisionDetector>().OnMessageOnTrack += satMessageOnTrack;
    }

    void satMessageOnTrack(SatMessage message)
    {
        StartCoroutine(VictoryTrack(message));
    }

    IEnumerator VictoryTrack(SatMessage message)
    {
        print("Begin the dramatic section");
        GameController.EndGame();
        yield return null;
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void EndGame()
    {
        print("Transmission Complete");
        FindObjectOfType<Image>().color = Color.white;
        FindObjectOfType<Image>().canvasRenderer.SetAlpha(0);
        FindObjectOfType<Image>().CrossFadeAlpha(1, FadeOutDuration, false);
        StartCoroutine(EndingSequence());
    }
    IEnumerator EndingSequence()
    {
        // Waits for the white fade to finish, then half a second more, before writing any text.
        yield return new WaitForSeconds(FadeOutDuration);
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Do the text stuff");
        string fullText = uiText.text + "\nScore: " + GameController.Score();
        uiText.text = string.Empty;
        uiText.color = Color.black;
        // Writes one character every 0.1 s, so a 50-character text takes 5 s before the credits
        // fade in.
        while (fullText.Length > 0)
        {
            uiText.text += fullText[0];
            fullText = fullText.Substring(1);
            yield return new WaitForSeconds(0.1f);
        }
        foreach (var item in creditsText)
        {
            item.color = Color.black;
            item.canvasRenderer.SetAlpha(0);
            item.CrossFadeAlpha(1, 0.25f, false);
        }

    }
}
