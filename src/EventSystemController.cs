using UnityEngine;

public class EventSystemController : MonoBehaviour
{
    /// <summary>
    /// Gaze input for VR scenes, the scene's other input otherwise.
    /// </summary>
    public void ChangeEvent(bool gaze)
    {
        FindObjectOfType<GazeInputModule>().enabled = gaze;
    }
}
