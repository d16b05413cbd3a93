/*
 * Fades a UI Text in and out. Set must be called first, because it caches the components and
 * zeroes the alpha so FadeIn starts from invisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadingText : MonoBehaviour
{
    private Text uiText;
    private CanvasRenderer cRenderer;

    public void Set(string content)
    {
        uiText = GetComponent<Text>();
        cRenderer = GetComponent<CanvasRenderer>();
        uiText.text = content;
        cRenderer.SetAlpha(0);
    }


    public void FadeIn(float duration)
    {
        uiText.CrossFadeAlpha(1, duration, false);
    }

    public void FadeOut(float duration, bool destroy = false)
    {
        uiText.CrossFadeAlpha(0, duration, false);
        if (destroy)
        {
            Destroy(gameObject, duration);
        }
    }
}
