/*
 * Applies the Inspector-chosen orientation each time the object is enabled.
 */
using UnityEngine;

public class ForceScreenMode : MonoBehaviour
{
    public ScreenOrientation orientation;

    private void OnEnable()
    {
        Screen.orientation = orientation;
    }
}
