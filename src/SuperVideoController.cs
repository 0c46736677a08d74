using UnityEngine;

/// <summary>
/// Gets its TransitionToFullScreen and CameraSettings at Start; StartVideo has no body.
/// </summary>
public class SuperVideoController : MonoBehaviour {

    //Fade the canvas videoTexture into the image we click

    TransitionToFullScreen fullScreen;
    CameraSettings cSettings;

    void Start ()
    {
        fullScreen = GetComponent<TransitionToFullScreen>();
        cSettings = FindObjectOfType<CameraSettings>();
    }
	
    public void StartVideo()
    {
    }

}
