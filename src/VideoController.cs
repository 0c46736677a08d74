/*
 * Runs one AR video experience on a recognised marker, with the video shown either on a canvas
 * attached to the marker or full screen. Start copies the settings of DataController's active
 * streaming entry, records the default poses of the world canvas and video texture, and sizes the
 * texture to the video's native dimensions. ResetVideoInstance stops the MediaPlayer, hides every
 * video surface and, through the ResetVuforiaCamera coroutine, re-parents the canvas and texture
 * to the marker at those recorded poses. RestartVideoInstance(float) opens the video URL, and
 * OnCompletePlayback then opens or offers the link. The videoInCamera flag is shared state that
 * other components read and write through its getter and setter.
 */
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;

public class VideoController : MonoBehaviour
{
    public MediaPlayer videoPlayer;
    public string videoURL;
    public string UrlPath;
    public bool myAutoplay;
    public bool myAutoURL;
    public bool isLooped;
    public bool hasLink;
    public Text debugger;
    public Transform btnUrl;
    public GameObject searchUI;
    public RectTransform loadingPanelFullScreen;
    public RectTransform loadingPanelWorldCanvas;
    public GameObject worldCanvas;
    public GameObject videoTexture;
    public GameObject videoTextureFullScreen;
    public GameObject fullScreenBackGround;
    public GameObject btnPlay;
    public float nativeVideoX;
    public float nativeVideoY;
    public TransitionToFullScreen fullScreen;
    private bool videoInCamera;
    private Vector3 wCanvasDefPosition;
    private Vector3 wCanvasDefRotation;
    private Vector3 vTextureRotation;
    private GameObject markerPlaceHolder;
    private Vector3 initScale;
    private CameraSettings cSettings;
    public GameObject noConnectionUi;
    public GameObject modeButton;
    public Material alphaMaterial;
    public Material defMaterial;
    public Slider mySlider;
    private Vector3 originalLocalPosition;
    private Quaternion originalLocalRotation;
    private Quaternion rotation;

    void Start()
    {
        // The chosen streaming experience gives the video, its link, its autoplay and its size.
        SerializedStreaming strVideo = DataController.Instance.activeStrVideo;
        videoURL = strVideo.mediaUrl;
        UrlPath = strVideo.linkUrl;
        myAutoplay = strVideo.myautoplay;
        myAutoURL = strVideo.myAutoUrl;
        hasLink = strVideo.hasLink;
        nativeVideoX = strVideo.videoWidth;
        nativeVideoY = strVideo.videoHeight;
        // A 90 degree turn about X, which SetTextureRotated applies to lay the texture flat.
        rotation.eulerAngles = new Vector3(90, 0, 0);
        // Start needs a CloudRecoTrackableEventHandler in the scene; the canvas is later
        // re-parented under its object.
        markerPlaceHolder = FindObjectOfType<CloudRecoTrackableEventHandler>().gameObject;
        cSettings = FindObjectOfType<CameraSettings>();
        mySlider = loadingPanelWorldCanvas.GetComponentInChildren<Slider>();
        // These default poses are what ResetVuforiaCamera restores after each reset.
        wCanvasDefPosition = worldCanvas.transform.localPosition;
        wCanvasDefRotation = worldCanvas.transform.localRotation.eulerAngles;
        vTextureRotation = videoTexture.transform.localRotation.eulerAngles;
        initScale = videoTexture.transform.localScale;
        videoInCamera = false;
        videoPlayer.m_Loop = false;
        btnUrl.gameObject.SetActive(false);
        fullScreen = gameObject.GetComponent<TransitionToFullScreen>();
        searchUI.SetActive(true);
        // The Vector3 is narrowed to the Vector2 sizeDelta, so a 1920 by 1080 video gives a 1920
        // by 1080 rect.
        videoTexture.GetComponent<RectTransform>().sizeDelta = new Vector3(nativeVideoX, nativeVideoY);
        if (myAutoplay)
        {
            ResetVideoInstance();
        }
        // The coroutine started by an autoplay reset has only run up to its first yield here, so
        // this records the pose the texture has at this moment. SetTextureRotated(false) later
        // returns the texture to this pose.
        originalLocalPosition = videoTexture.transform.localPosition;
        originalLocalRotation = videoTexture.transform.localRotation;
    }

    public void OnCompletePlayback()
    {
        // When the entry has no link, finishing playback does nothing.
        if (!hasLink)
        {
            return;
        }

        if (myAutoURL)
        {
            OpenURL();
        }
        else
        {
            // Passing true lets the search also reach an inactive Text, which is needed because
            // the button is hidden until this point.
            btnUrl.GetComponentInChildren<Text>(true).text = DataController.Instance.activeStrVideo.name;
            btnUrl.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The marker object stays inactive until the end of the frame while autofocus is triggered.
    /// The canvas and texture are then placed back under it at their recorded poses.
    /// </summary>
    IEnumerator ResetVuforiaCamera()
    {
        markerPlaceHolder.SetActive(false);
        cSettings.TriggerAutofocusEvent();
        yield return new WaitForEndOfFrame();
        markerPlaceHolder.SetActive(true);
        worldCanvas.transform.SetParent(markerPlaceHolder.transform);
        worldCanvas.transform.localPosition = wCanvasDefPosition;
        worldCanvas.transform.localRotation = Quaternion.Euler(wCanvasDefRotation);
        videoTexture.transform.SetParent(worldCanvas.transform);
        // The small z offset keeps the texture just off the canvas plane.
        videoTexture.transform.localPosition = new Vector3(0f, 0f, .01f);
        videoTexture.transform.localScale = initScale;
        videoTexture.transform.localRotation = Quaternion.Euler(vTextureRotation);
    }
    
    public void ResetVideoInstance()
    {
        // Uses Unity's object truth test, so the transition routines are stopped only when the
        // component exists.
        if (fullScreen)
        {
            fullScreen.MyStopAllRoutines();
        }
        // The coroutine finishes after this method returns, so the re-parenting happens after the
        // surfaces below are hidden.
        StartCoroutine(ResetVuforiaCamera());
        videoPlayer.Stop();
        searchUI.SetActive(true);
        btnUrl.gameObject.SetActive(false);
        if (videoInCamera)
        {
            videoInCamera = false;
        }
        SceneList.isIn2dVideo = false;
        modeButton.SetActive(true);
        btnPlay.SetActive(false);
        videoTexture.SetActive(false);
        videoTextureFullScreen.SetActive(false);
        SceneList.isIn2dVideo = false;
        fullScreenBackGround.SetActive(false);
    }

    public void StartVideoInstance()
    {
        if (videoInCamera)
        {
            videoInCamera = false;
        }
        searchUI.SetActive(true);
    }

    public void RestartVideoInstance()
    {
        searchUI.SetActive(false);
        btnPlay.SetActive(false);
        videoInCamera = true;
        videoPlayer.gameObject.SetActive(true);
        // This overload only sets the path and shows the loading panel; it does not call
        // OpenVideoFromFile.
        videoPlayer.m_VideoPath = videoURL;
        loadingPanelFullScreen.gameObject.SetActive(true);
    }

    public void RestartVideoInstance(float time)
    {
        searchUI.SetActive(false);
        btnPlay.SetActive(false);
        // A time of 0 plays the video full screen. Both negative and positive times take the
        // world-canvas path with the same steps; only the log call differs.
        if (time == 0f)
        {
            videoInCamera = true;
            videoPlayer.gameObject.SetActive(true);
            videoPlayer.m_VideoPath = videoURL;
            loadingPanelFullScreen.gameObject.SetActive(true);
            Debug.Log("Play");
            // The final true asks AVPro to start playing once the video has opened.
            videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL,videoURL, true);
            fullScreenBackGround.SetActive(true);
            videoTextureFullScreen.SetActive(true);
        }
        else if (time < 0f)
        {
            videoInCamera = false;
            videoPlayer.gameObject.SetActive(true);
            videoPlayer.m_VideoPath = videoURL;
            loadingPanelWorldCanvas.gameObject.SetActive(true);
            // The world-canvas loading panel is shown without its slider.
            if (mySlider.gameObject.activeInHierarchy)
            {
                mySlider.gameObject.SetActive(false);
            }
            videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL , videoURL, true);
            loadingPanelFullScreen.gameObject.SetActive(false);
            videoTexture.SetActive(true);
        }
        else
        {
            videoInCamera = false;
            videoPlayer.gameObject.SetActive(true);
            videoPlayer.m_VideoPath = videoURL;
            loadingPanelWorldCanvas.gameObject.SetActive(true);
            if (mySlider.gameObject.activeInHierarchy)
            {
                mySlider.gameObject.SetActive(false);
            }
            videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoURL, true);
            Debug.Log("Play");
            loadingPanelFullScreen.gameObject.SetActive(false);
            videoTexture.SetActive(true);
        }
    }

    public void SetVideoInCamera(bool state)
    {
        videoInCamera = state;
    }

    public void StartFullScreen(float time)
    {
        // Hands the native video size to TransitionToFullScreen along with the caller's time.
        fullScreen.TextureApproachRoutine(time, 2f, nativeVideoX, nativeVideoY);
    }

    public bool GetVideoInCamera()
    {
        return videoInCamera;
    }

    public void OpenURL()
    {
        Application.OpenURL(UrlPath);
    }

    public void SetTextureRotated(bool isRotated)
    {
        if (isRotated)
        {
            videoTexture.transform.localRotation = rotation;
            // After the turn, the texture is pushed along local z by half its rect height. A
            // height of 720 gives an offset of (0, 0, 360).
            videoTexture.transform.localPosition = GetHalfHeight();
        }
        else
        {
            videoTexture.transform.localPosition = originalLocalPosition;
            videoTexture.transform.localRotation = originalLocalRotation;
        }
    }
    
    private Vector3 GetHalfHeight()
    {
        // Reads the rect after sizeDelta has been set in Start, so the result follows the video's
        // native height.
        var half = videoTexture.GetComponent<RectTransform>().rect.height/2;
        return new Vector3(0,0,half);
    }    
    /// <summary>
    /// Replaces the on-screen debug text with msg.
    /// </summary>
    public void DebuggerInScreen(string msg)
    {
        debugger.text=string.Empty;
        debugger.text = msg;
    }
}
