// Stand-in for the VR viewer plug-in: the viewer (split-screen mode on or off, recentring) and the
// gaze input module of the event system. Nothing is rendered.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
    static GvrViewer instance;

    public bool VRModeEnabled;

    /// <summary>The scene's viewer, or a new one.</summary>
    public static GvrViewer Instance
    {
        get
        {
            if (!instance) instance = FindObjectOfType<GvrViewer>();
            if (!instance) instance = new GameObject("GvrViewer").AddComponent<GvrViewer>();
            return instance;
        }
    }

    /// <summary>The head pose starts again from where the phone points.</summary>
    public void Recenter() { transform.localRotation = Quaternion.identity; }
}

public class GazeInputModule : MonoBehaviour { }
