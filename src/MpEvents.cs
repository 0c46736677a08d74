/*
 * Relays the AVPro MediaPlayer's events to the scene and to three static C# events. Start
 * subscribes OnVideoEvent to the assigned player and takes vController from the same GameObject
 * when none is assigned. Most event types are only logged. FirstFrameReady hides the loading
 * panels, may start full screen, starts sController's fade and raises OnPlayed. FinishedPlaying
 * notifies vController and then raises OnCompleted, and Closing raises OnClosed. Because the
 * events are static, a subscriber hears every MpEvents instance's player.
 */
using UnityEngine;

public class MpEvents : MonoBehaviour
{
    public RenderHeads.Media.AVProVideo.MediaPlayer mp;
    public VideoController vController;

    //360 Images
    public TeatherController sController;

    //EVENTS
    public delegate void OnPlayedAction();
    /// <summary>
    /// Static, so it is shared by all instances, and it keeps its subscribers referenced until they
    /// unsubscribe.
    /// </summary>
    public static event OnPlayedAction OnPlayed;

    public delegate void OnClosedAction();
    public static event OnPlayedAction OnClosed;

    public delegate void OnCompletedAction();
    public static event OnCompletedAction OnCompleted;


    void Start () {

        // Without an assigned player no listener is added, so OnVideoEvent never runs and none of
        // the static events fire.
        if (mp != null)
        {
            mp.Events.AddListener(OnVideoEvent);
        }

        if (vController == null)
        {
            // GetComponent gives null when this GameObject has no VideoController; the null checks
            // in OnVideoEvent allow for that.
            vController = GetComponent<VideoController>();
        }
    }

    /// <summary>
    /// The mp parameter hides the field of the same name; the body uses neither.
    /// </summary>
    public void OnVideoEvent(RenderHeads.Media.AVProVideo.MediaPlayer mp, RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType eventType, RenderHeads.Media.AVProVideo.ErrorCode errorCode)
    {
        switch (eventType)
        {
            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.Error: Debug.Log("From MP Event -> Error loading"); break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.MetaDataReady: Debug.Log("From MP Event -> Meta Data Ready"); break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.Started: Debug.Log("From MP Event -> Started"); break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.ReadyToPlay: Debug.Log("From MP Event -> Ready to Play"); break;

            //En este momento de la ejecución, la primera imagen ya está disponible
            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.FirstFrameReady:

                Debug.Log("From MP Event -> First frame ready");

                if (vController != null)
                {
                    //Apagamos el texto de loading
                    vController.loadingPanelFullScreen.gameObject.SetActive(false);
                    vController.loadingPanelWorldCanvas.gameObject.SetActive(false);
                    vController.loadingPanelFullScreen.gameObject.SetActive(false);

                    // activeStrVideo must be set by the time the first frame arrives. A value of 0
                    // or less leaves the video where it is; for example, 3 calls
                    // StartFullScreen(3).
                    if (DataController.Instance.activeStrVideo.timeToFullScreen > 0)
                    {
                        vController.StartFullScreen(DataController.Instance.activeStrVideo.timeToFullScreen);
                    }
                }

                if (sController != null)
                {
                    sController.StartFade();
                }

                //Disparamos el evento onPlayed
                if (OnPlayed != null)
                {
                    // Raising an event that has no subscribers throws a NullReferenceException,
                    // hence the null check around each raise.
                    OnPlayed();
                }

                break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.FinishedPlaying:

                Debug.Log("From MP Event -> Finished Playing");

                if (vController != null)
                {
                    // vController handles completion before OnCompleted subscribers run.
                    vController.OnCompletePlayback();
                }

                //Disparamos el evento onCompleted
                if (OnCompleted != null)
                {
                    OnCompleted();
                }

                break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.Stalled: Debug.Log("From MP Event: -> Streaming interrupted"); break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.Unstalled: Debug.Log("From MP Event: " + eventType + ". Streaming continued"); break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.SubtitleChange: Debug.Log("From MP Event -> Subtitle changed"); break;

            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.Closing:

                Debug.Log("From MP Event -> Closing Media Player");

                //Disparamos evento que dice que se ha cerrado el video
                if (OnClosed != null)
                {
                    // Closing leaves vController alone; only OnClosed subscribers react.
                    OnClosed();
                }

                break;

            //Restantes eventos de MP
            default:
                {
                    // Any event type without its own case is only logged here.
                    Debug.Log("Unknown event: " + eventType);
                    break;
                }
        }
    }
}
