using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-finger pinch changes the main camera's field of view, or its orthographic size when the
/// camera is orthographic.
/// </summary>
public class PinchZoom : MonoBehaviour
{
    Camera cam;
    float defZoom;

    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;
    /// <summary>
    /// Field of view stays within 25 to 95 degrees.
    /// </summary>
    float minZoom = 25.0f;
    float maxZoom = 95.0f;
    
    void Start()
    {
        cam = Camera.main;
        Input.multiTouchEnabled = true;
        // The starting field of view is kept so ResetZoom can restore it.
        defZoom = cam.fieldOfView;
    }

    void Update()
    {
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // If the camera is orthographic...
            if (cam.orthographic)
            {
                // ... change the orthographic size based on the change in distance between the touches.
                cam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                // Make sure the orthographic size never drops below the minimum zoom.
                cam.orthographicSize = Mathf.Max(cam.orthographicSize, minZoom);
            }
            else
            {
                // Otherwise change the field of view based on the change in distance between the touches.
                cam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                // Clamp the field of view to make sure it's between the minimum and maximum zoom.
                cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, minZoom, maxZoom);
            }
        }
    }

    public void ResetZoom()
    {
        // Only the field of view is restored, so an orthographic size changed by pinching stays as
        // it is.
        cam.fieldOfView = defZoom;
    }

    void OnDestroy()
    {
        // Turning multitouch off here affects the whole app once this object is gone.
        Input.multiTouchEnabled = false;
    }
}
