/*
 * Fades a UI Image from clear to 80% black or back, and switches its own GameObject off once a
 * fade-out ends. Callers must activate that object before StartFade, since Unity can't start a
 * coroutine on an inactive object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Fader : MonoBehaviour
{
    public float fadeSpeed = 2.0f;
    Image faderSprite;
    float lerpVal;
    Color startColor;
    Color endColor;

    void Start()
    {
        faderSprite = GetComponent<Image>();
        faderSprite.color = Color.clear;
    }

    public void StartFade(bool fadeIn)
    {
        StartCoroutine(Fade(fadeIn));
    }

    IEnumerator Fade(bool fadeIn)
    {
        yield return new WaitForSeconds(0.1f);

        lerpVal = 0;

        startColor = fadeIn ? Color.clear : new Color(0, 0, 0, 0.8f);
        endColor = fadeIn ? new Color(0, 0, 0, 0.8f) : Color.clear;

        while (lerpVal < 1)
        {
            // At fadeSpeed 2 the value reaches 1 after about 0.5 s; Color.Lerp clamps any
            // overshoot past 1.
            lerpVal += Time.deltaTime * fadeSpeed;
            faderSprite.color = Color.Lerp(startColor, endColor, lerpVal);
            yield return null;
        }

        if (!fadeIn)
        {
            gameObject.SetActive(false);
        }

    }
}
