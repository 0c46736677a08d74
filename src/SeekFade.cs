/*
 * Shows the video controls' canvas group on demand and hides it again after a delay. Start hides
 * the group and makes it not clickable. AppearVideoControl stops any running fades and hides
 * seekButton. It then fades the group in and, in parallel, waits fadeDelay seconds before showing
 * seekButton again and fading the group out over fadeOutTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SeekFade : MonoBehaviour
{
    public bool seekIsTapped;
    public Button seekButton;
    public CanvasGroup cGroup;
    
    /// <summary>
    /// Counted from the AppearVideoControl call. A fade-in from alpha 0 at 2.5 per second takes 0.4
    /// s, so the controls stay fully shown for about 4.6 s.
    /// </summary>
    float fadeDelay = 5f;
    float fadeOutTime = 0.5f;
    float fadeSpeed = 2.5f;

    void Start()
    {
        // Replaces any inspector value with the CanvasGroup on this GameObject.
        cGroup = GetComponent<CanvasGroup>();

        //Ocultamos el control
        seekButton.gameObject.SetActive(false); 
        
        cGroup.interactable = false;
        cGroup.alpha = 0;
        cGroup.blocksRaycasts = false;
    }

    public void AppearVideoControl()
    {
        //PARAMOS RUTINAS
        StopAllCoroutines();

        //Deshabilitamos el botón del video
        seekButton.gameObject.SetActive(false);

        //Reiniciamos las rutinas
        StartCoroutine(FadeInCanvasRoutine(fadeSpeed));
        StartCoroutine(DissappearRoutine(fadeDelay));
    }

    IEnumerator DissappearRoutine(float time)
    {
        Debug.Log("prev");
        yield return new WaitForSeconds(time);
        // The seek button returns as the controls start to fade out.
        seekButton.gameObject.SetActive(true);
        Debug.Log("post");
        StartCoroutine(FadeOutCanvasRoutine(fadeOutTime));
    }

    IEnumerator FadeInCanvasRoutine(float fadeSpeed)
    {
        if (cGroup == null)
        {
            if (Debug.isDebugBuild == true)
            {
                Debug.LogWarning("From SeekFade.FadeInCanvasRoutine -> Canvas Group no encontrado.");
            }
            yield break;
        }

        while (cGroup.alpha < 1f)
        {
            // At 0.02 s per frame, alpha rises by 0.05 per frame, so the fade takes about 20
            // frames.
            cGroup.alpha += Time.deltaTime * fadeSpeed;
            yield return null;
        }
        cGroup.alpha = 1;
        cGroup.interactable = true;
        cGroup.blocksRaycasts = true;

        yield break;
    }

    /// <summary>
    /// Once alpha is 0, the hidden controls stop taking taps, as at Start.
    /// </summary>
    IEnumerator FadeOutCanvasRoutine(float fadeTime)
    {
        Debug.Log("1");

        if (cGroup == null)
        {
            if (Debug.isDebugBuild == true)
            {
                Debug.LogWarning("From SeekFade.FadeInCanvasRoutine -> Canvas Group no encontrado.");
            }
            yield break;
        }

        Debug.Log("2");

        float elapsedTime = 0f;
        while (elapsedTime < fadeTime)
        {
            // Always lerps from 1; at an elapsed time of 0.25 of 0.5 s, alpha is 0.5.
            cGroup.alpha = Mathf.Lerp(1f, 0, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        Debug.Log("3");

        // The loop stops before t reaches 1, so alpha is set to exactly 0 here.
        cGroup.alpha = 0;
        cGroup.interactable = false;
        cGroup.blocksRaycasts = false;

        yield break;
    }
}
