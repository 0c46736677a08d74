using System;
using System.Collections;
using UnityEngine;

public class AutoScaler : MonoBehaviour {
    public AnimationCurve appearCurve;
    public float timeToScale;
    private GameObject objToScale;

    // Use this for initialization
    private void Start () {
        // The parent is scaled, not this object, so a parent is required.
        objToScale = this.transform.parent.gameObject;
    }

    public void StartScale()
    {
        StartCoroutine(AutoScale(objToScale, appearCurve, timeToScale));
    }

    // Escala hasta el 1. Se usará para hacer aparecer elementos del menú.
    private IEnumerator AutoScale(GameObject obj, AnimationCurve scaleAnimation, float speed)
    {
        float t = 0;
        Debug.Log("Starting routine: ScaleUI of " + obj.transform.name);

        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }

        float scale = 0f;

        // This ends only once the curve yields 1 or more. A curve that never reaches 1 keeps it
        // running.
        while (scale < 1)
        {
            // speed acts as a duration: t/speed maps the elapsed time onto the curve's 0–1 range.
            scale = Mathf.LerpUnclamped(0, 1, scaleAnimation.Evaluate(t / speed));
            // Assigning a Vector2 sets the Z scale to 0.
            obj.transform.localScale = new Vector2(scale, scale);
            t += Time.deltaTime;
            yield return null;
        }

        Debug.Log("Routine ended: ScaleUI of " + obj.transform.name);
    }

    // Escala hasta el 1. Se usará para hacer aparecer elementos del menú.
    // Version con callback onComplete, para que empiece la siguiente escala cuando termina esta.
    private IEnumerator AutoScale(GameObject obj, AnimationCurve scaleAnimation, float speed, Action onCompleted)
    {
        float t = 0f;
        Debug.Log("Starting routine: ScaleUI of " + obj.transform.name);
        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }

        // This bound uses raw time, so it runs about 0.99 s whatever speed is.
        while (t <= 0.99f)
        {
            float scale = Mathf.LerpUnclamped(0, 1, scaleAnimation.Evaluate(t / speed));
            obj.transform.localScale = new Vector2(scale, scale);
            t += Time.deltaTime;
            yield return null;
        }

        Debug.Log("Routine ended: ScaleUI of " + obj.transform.name);
        if (onCompleted != null)
        {
            onCompleted();
        }
    }
}
