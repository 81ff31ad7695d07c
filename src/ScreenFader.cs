using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenFader : MonoBehaviour
{
    public Image fadeImage;
    public float fadeDuration = 1.5f;

    /// <summary>
    /// onMidFade runs at full black, then the screen holds for waitTime seconds before clearing.
    /// </summary>
    public IEnumerator FadeOutIn(System.Action onMidFade, float waitTime = 0f)
    {
        yield return Fade(0f, 1f);          // Затемнение
        onMidFade?.Invoke();                // Эффект в середине
        yield return new WaitForSeconds(waitTime);
        yield return Fade(1f, 0f);          // Осветление
    }

    private IEnumerator Fade(float from, float to)
    {
        float t = 0f;
        Color c = fadeImage.color;
        // Alpha is set to the exact target after the loop, since the last frame usually stops
        // short of it.
        while (t < fadeDuration)
        {
            c.a = Mathf.Lerp(from, to, t / fadeDuration);
            fadeImage.color = c;
            t += Time.deltaTime;
            yield return null;
        }
        c.a = to;
        fadeImage.color = c;
    }
}
