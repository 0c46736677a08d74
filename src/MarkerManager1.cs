using UnityEngine;

public class MarkerManager1 : MonoBehaviour
{
    /// <summary>
    /// Cleared once the video has moved into the camera.
    /// </summary>
    public static bool canStartTracking = true;
}
