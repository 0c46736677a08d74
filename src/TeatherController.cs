using RenderHeads.Media.AVProVideo;
using UnityEngine;

/// <summary>
/// Scene controller for a 360 video: plays the active video from the write path and fades the
/// scene in once its first frame is ready.
/// </summary>
public class TeatherController : SceneController
{
    public MediaPlayer mediaPlayer;
    public Fade fade;

    void Start()
    {
        string videoPath = Singleton<DataController>.Instance.writePath + Singleton<DataController>.Instance.activeVideo360.fileName;
        Debug.Log("From TeatherController.Start -> " + videoPath);
        mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoPath, true);
    }

    //Called by MpEvents
    public void StartFade()
    {
        fade.FadeToAlpha();
    }

    public override void ToggleVideoMode()
    {
        GvrViewer.Instance.VRModeEnabled = !GvrViewer.Instance.VRModeEnabled;
    }
}
