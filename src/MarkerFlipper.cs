/*
 * On Awake, rotates the first Canvas found on this object or its children to -90 and 180 degrees
 * on X and Y, keeping its Z rotation.
 */
using UnityEngine;
using Vuforia;

public class MarkerFlipper : MonoBehaviour {
    // Use this for initialization
    private void Awake()
    {
        Debug.Log("Rotating target content.");
        RectTransform rt = GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
        rt.localRotation = Quaternion.Euler(new Vector3(-90, 180, rt.localRotation.eulerAngles.z));
    }
}
