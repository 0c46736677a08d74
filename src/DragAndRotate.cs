/*
 * A one-finger drag spins the object while GvrViewer VR mode is off. Horizontal movement yaws it
 * around world up, vertical movement pitches it around its own axis, and ResetRotation restores
 * identity.
 */
using UnityEngine;

public class DragAndRotate : MonoBehaviour
{
    private float rotationRate = 0.25f;

    // Use this for initialization
    private void OnEnable()
    {
        gameObject.layer = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Moved && !GvrViewer.Instance.VRModeEnabled && Input.touchCount < 2)
            {
                transform.Rotate(0, -touch.deltaPosition.x * rotationRate, 0, Space.World);
                // At 0.25 degrees per pixel, a 40-pixel drag turns the object 10 degrees.
                transform.Rotate(-touch.deltaPosition.y * rotationRate, 0, 0, Space.Self);
            }
        }
    }

    public void ResetRotation()
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }
}
