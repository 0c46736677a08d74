using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Eases the scroll view's horizontal position towards the chosen snap point.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
    public float[] points;
    public float targetH;
    public float snapSpeed = 10f;
    private ScrollRect scroll;

    void Start()
    {
        scroll = GetComponent<ScrollRect>();
    }

    void Update()
    {
        scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, targetH, Time.deltaTime * snapSpeed);
    }
}
