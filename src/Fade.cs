/*
 * Drives a full-screen image that hides scene changes. Start finds the image by the FadeSprite
 * tag, then its parent Animator and an optional child Text, and immediately fades from black to
 * clear. FadeToColor fades back to black and can run a callback once the screen is covered, which
 * is how AugmentToExperience loads scenes. FadeAnimation plays Animator states instead, and
 * FadeToAlpha disables the Animator so that only the coroutines set the colours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    public Text optionalText;
    public Image fImage;
    public Animator anim;
    private float durationTime = 0.4f;

    private void Start()
    {
        if (fImage == null)
        {
            fImage = GameObject.FindWithTag("FadeSprite").GetComponent<Image>();
        }

        if (anim == null)
        {
            anim = fImage.gameObject.GetComponentInParent<Animator>();
        }
        if (fImage.gameObject.GetComponentInChildren<Text>())
        {
            optionalText = fImage.gameObject.GetComponentInChildren<Text>();
        }

        // As a result, every scene with this component opens covered and then reveals itself.
        FadeToAlpha();
    }

    public void FadeToColor()
    {
        StartCoroutine(FadeToColorRoutine(null));
    }

    public void FadeToColor(System.Action onComplete)
    {
        StartCoroutine(FadeToColorRoutine(onComplete));
    }

    public void FadeToAlpha()
    {
        anim.enabled = false;
        if (optionalText)
        {
            StartCoroutine(TextFadeToAlphaRoutine());
        }
        StartCoroutine(FadeToAlphaRoutine());
    }

    public void SetBlackScreen()
    {
        fImage.color = Color.black;
    }

    public void FadeAnimation(bool isLongAnimation)
    {
        anim.enabled = true;
        if (isLongAnimation)
        {
            anim.Play("FadeLong");
        }
        else
        {
            anim.Play("FadeShort");
        }
    }

    private IEnumerator FadeToColorRoutine(System.Action OnComplete)
    {
        fImage.color = Color.clear;

        // Alpha rises by deltaTime/0.4 each frame, so at 60 fps the loop takes about 24 frames.
        // The RGB of Color.clear is black, so the image darkens to black.
        for (float i = 0; i <= 1.0f; i += Time.deltaTime / durationTime)
        {
            Color newColor = fImage.color;
            newColor.a = i;
            fImage.color = newColor;
            yield return null;
        }

        // Forces exact opaque black, because the last loop step can leave alpha just below 1.
        fImage.color = Color.black;

        Debug.Log("Completed.");
        // The callback runs only after the screen is fully black.
        if (OnComplete != null)
        {
            OnComplete();
        }
        if (Debug.isDebugBuild) Debug.Log("From Fade.FadeToColorRoutine -> Fade completado.");
    }

    private IEnumerator FadeToAlphaRoutine()
    {
        fImage.color = Color.black;
        // Holds full black for 0.4 seconds before the fade starts, the same delay the text uses.
        yield return new WaitForSeconds(0.4f);
        for (float i = 1.0f; i >= 0; i -= Time.deltaTime / durationTime)
        {
            Color newColor = fImage.color;
            newColor.a = i;
            fImage.color = newColor;
            yield return null;
        }
        fImage.color = Color.clear;
        if (Debug.isDebugBuild) Debug.Log("From Fade.TextFadeToAlphaRoutine -> Fade completado.");
    }

    private IEnumerator TextFadeToAlphaRoutine()
    {
        optionalText.color = Color.white;
        yield return new WaitForSeconds(0.4f);

        // Dividing by half the duration makes the text clear in about 0.2 seconds, twice as fast
        // as the image.
        for (float i = 1.0f; i >= 0; i -= Time.deltaTime / (durationTime / 2))
        {
            Color newColor = optionalText.color;
            newColor.a = i;
            optionalText.color = newColor;
            yield return null;
        }
        optionalText.color = Color.clear;
        if (Debug.isDebugBuild) Debug.Log("From Fade.TextFadeToAlphaRoutine -> Fade completado.");
    }
}
