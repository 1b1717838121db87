/*
 * Runs a single fade cycle when the object starts: the alpha of the color field rises over
 * fadeTime, holds for showTime, then falls over fadeTime. Each phase lerps alpha by normalized
 * time and halves it, so alpha peaks at 0.5.
 */
using UnityEngine;
using System.Collections;

public class ScreenFade : MonoBehaviour
{
    private enum Fade
    {
        In,
        Out
    }

    public float fadeTime = 1.0f;
    public float showTime = 3.0f;
    public Color color = Color.black;

    void Start()
    {
        StartCoroutine(FadeInOut());
    }

    void Update() { }

    private IEnumerator FadeInOut()
    {
        // Yielding the nested coroutine waits until it finishes, so the phases run in sequence.
        yield return StartCoroutine(FadeColor(color, fadeTime, Fade.In));
        yield return new WaitForSeconds(showTime);
        yield return StartCoroutine(FadeColor(color, fadeTime, Fade.Out));
    }

    private IEnumerator FadeColor(Color color, float timer, Fade fadeType)
    {
        float alpha, opacity, rate;
        float normalizedTime = 0;

        if (fadeType == Fade.In)
        {
            alpha = 0;
            opacity = 1;
        }
        else
        {
            alpha = 1;
            opacity = 0;
        }

        // With timer 1 at 60 fps, normalizedTime grows about 0.0167 per frame, so a fade takes
        // about 60 frames.
        rate = 1.0f / timer;

        while (normalizedTime < 1)
        {
            normalizedTime += rate * Time.deltaTime;

            Debug.Log("I got here" + color.a + rate + timer + normalizedTime);
            // Writes the field, not the parameter of the same name; Lerp clamps t, so an overshoot
            // past 1 ends exactly at the target.
            this.color.a = Mathf.Lerp(alpha, opacity, normalizedTime) * 0.5f;
            yield return null;
        }
    }
}
