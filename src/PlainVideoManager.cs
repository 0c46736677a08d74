using UnityEngine;
using Vuforia;

/// <summary>
/// Shows, hides, restarts or resets the marker video as Vuforia tracking of its target is gained or
/// lost.
/// </summary>
public class PlainVideoManager : MonoBehaviour, ITrackableEventHandler
{
    public GameObject btnPlay;
    public GameObject videoTexture;
    public VideoController vController;

    public GameObject recoTarget;
    TransitionToFullScreen fullScreen;
    public GameObject loadingPanel;

    // Use this for initialization
    void Start()
    {
        TrackableBehaviour trackableBehaviour = recoTarget.GetComponent<TrackableBehaviour>();
        // The public loadingPanel field is always replaced here with the controller's full-screen
        // panel.
        loadingPanel = vController.loadingPanelFullScreen.gameObject;

        // Without a TrackableBehaviour on the target, tracking changes never reach this handler.
        if (trackableBehaviour)
        {
            trackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    // This callback is called when the tracking state of the trackable has changed
    // and should be used to react to the new state appropriately.
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        // We check the new status, and if the trackable is detected or tracked, we play the video attached
        // Otherwise we pause the video and reset it (so it's ready to play when the target is detected again)
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {

            //RESTART
            if (vController.myAutoplay == true)
            {
                // With autoplay, the play button and texture are hidden here; the restart below
                // opens the video and shows the texture for the experience's mode.
                btnPlay.SetActive(false);
                videoTexture.gameObject.SetActive(false);
            }
            else if (vController.myAutoplay == false && vController.videoPlayer.Control.IsPlaying() == false)
            {
                btnPlay.SetActive(true);
                videoTexture.gameObject.SetActive(false);
            }

            // A restart happens only when nothing is playing and no play button waits for a tap.
            if (vController.videoPlayer.Control.IsPlaying() == false)
            {
                if (btnPlay.activeInHierarchy == false)
                {
                    vController.RestartVideoInstance(DataController.Instance.activeStrVideo.timeToFullScreen);
                }
            }            
        }
        else
        {

            loadingPanel.SetActive(false);

            //OCULTAR ELEMENTOS
            btnPlay.SetActive(false);

            // Once the video has moved to the camera, losing the marker must not reset it, so
            // full-screen playback keeps going.
            if (vController.GetVideoInCamera() == false)
            {
                videoTexture.gameObject.SetActive(false);
                vController.ResetVideoInstance();
            }
        }
    }

    /// <summary>
    /// Toggles only the renderers and colliders under the play button, leaving the object itself
    /// active.
    /// </summary>
    public void ShowObject(bool tf)
    {
        Renderer[] rendererComponents = btnPlay.GetComponentsInChildren<Renderer>();
        Collider[] colliderComponents = btnPlay.GetComponentsInChildren<Collider>();


        foreach (Renderer component in rendererComponents)
        {
            component.enabled = tf;
        }
        foreach (Collider component in colliderComponents)
        {
            component.enabled = tf;
        }
    }
}
