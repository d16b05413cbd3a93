// Stand-in for Unity's UI (UnityEngine.UI): texts and images that keep their colour and alpha;
// nothing is drawn.
using System.Collections;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : MonoBehaviour
    {
        Coroutine fade;
        public Color color = Color.white;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        /// <summary>Moves the canvasRenderer's alpha linearly to alpha over duration; a new fade replaces a running one.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
            }
            fade = StartCoroutine(Fade(alpha, duration));
        }

        IEnumerator Fade(float alpha, float duration)
        {
            float from = canvasRenderer.GetAlpha();
            for (float elapsed = 0; elapsed < duration; )
            {
                yield return null;
                elapsed += Time.deltaTime;
                canvasRenderer.SetAlpha(from + (alpha - from) * Mathf.Clamp(elapsed / duration, 0, 1));
            }
            canvasRenderer.SetAlpha(alpha);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1;

        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() => alpha;
    }
}
