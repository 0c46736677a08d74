// Stand-ins for two components of the Vuforia samples the scenes use: the camera settings (focus)
// and the handler that marks the target recognised in the cloud.
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    public void TriggerAutofocusEvent() { Debug.Log("Autofocus triggered."); }
}

public class CloudRecoTrackableEventHandler : MonoBehaviour { }
