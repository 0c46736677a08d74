// The AR scenes: the video on the recognised poster, the model on the AR target, and the two
// scenes that load and place a model from a bundle.
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static partial class Scenes
{
    /// <summary>
    /// Built for ArScene_01. The main camera sits under the ARCamera rig, and the canvas is resized
    /// to 1080 by 1920 after creation.
    /// </summary>
    static void ArScene()
    {
        GameObject rig = Go("ARCamera");
        Transform canvas = Basics(true, rig.transform);
        // Camera.main finds the camera by the MainCamera tag that Basics has just set, so this
        // must follow Basics.
        Camera.main.gameObject.AddComponent<CameraSettings>();
        ((RectTransform)canvas).sizeDelta = new Vector2(1080, 1920);

        GameObject target = Go("CloudRecoTarget");
        // Places the recognition target 20 units along z from the origin.
        target.transform.position = new Vector3(0, 0, 20);
        target.AddComponent<TrackableBehaviour>();
        target.AddComponent<CloudRecoTrackableEventHandler>();
        // WorldCanvas is a child of the target, so the video texture and the world loading panel
        // beneath it move with the target.
        GameObject world = Ui("WorldCanvas", target.transform, 640, 360);
        world.AddComponent<Canvas>();
        target.AddComponent<MarkerFlipper>();
        GameObject texture = Ui("VideoTexture", world.transform, 640, 360);
        texture.AddComponent<RawImage>();
        GameObject loadingWorld = Ui("LoadingPanelWorld", world.transform, 300, 100);
        Ui<Slider>("Slider", loadingWorld.transform);

        GameObject player = Go("MediaPlayer");
        player.AddComponent<MediaPlayer>();
        // The MediaPlayer object starts inactive.
        player.SetActive(false);

        GameObject manager = Go("VideoManager");
        VideoController video = manager.AddComponent<VideoController>();
        // VideoController gets the same MediaPlayer that MpEvents receives below, along with the
        // full-screen, world and button objects on the canvas.
        video.videoPlayer = player.GetComponent<MediaPlayer>();
        video.debugger = Ui<Text>("Debugger", canvas);
        GameObject link = Ui("BtnUrl", canvas, 400, 100);
        link.AddComponent<Button>();
        Ui<Text>("Label", link.transform);
        video.btnUrl = link.transform;
        video.searchUI = Ui("SearchUI", canvas);
        video.loadingPanelFullScreen = Rect(Ui("LoadingPanelFullScreen", canvas, 1080, 1920));
        video.loadingPanelWorldCanvas = Rect(loadingWorld);
        video.worldCanvas = world;
        video.videoTexture = texture;
        video.videoTextureFullScreen = Ui("VideoTextureFullScreen", canvas, 1080, 1920);
        video.fullScreenBackGround = Ui("FullScreenBackground", canvas, 1080, 1920);
        video.btnPlay = Ui("BtnPlay", canvas);
        video.btnPlay.AddComponent<Button>();
        video.noConnectionUi = Ui("NoConnection", canvas);
        video.modeButton = Ui("ModeButton", canvas);

        // TransitionToFullScreen, PlainVideoManager and MpEvents share the VideoManager object and
        // point at the same VideoController, texture and play button.
        TransitionToFullScreen transition = manager.AddComponent<TransitionToFullScreen>();
        transition.referenceCanvas = canvas;
        transition.videoTextureCanvas = world.transform;
        transition.videoTexture = texture.transform;
        transition.backImage = Ui<Image>("BackImage", canvas);
        PlainVideoManager plain = manager.AddComponent<PlainVideoManager>();
        plain.btnPlay = video.btnPlay;
        plain.videoTexture = texture;
        plain.vController = video;
        plain.recoTarget = target;
        MpEvents events = manager.AddComponent<MpEvents>();
        events.mp = video.videoPlayer;
        events.vController = video;

        GameObject seek = Ui("SeekControls", canvas, 1080, 200);
        seek.AddComponent<CanvasGroup>();
        // The SeekButton is a separate object on the canvas, not a child of SeekControls.
        seek.AddComponent<SeekFade>().seekButton = Ui<Button>("SeekButton", canvas);

        GameObject tutorialCanvas = Ui("TutorialCanvas", canvas, 1080, 1920);
        tutorialCanvas.AddComponent<Animator>();
        tutorialCanvas.AddComponent<TutorialAnimationEvents>();
        // TutorialManager lives on its own object but refers to buttons and highlight objects on
        // the shared canvas.
        TutorialManager tutorial = Go("Tutorial").AddComponent<TutorialManager>();
        tutorial.tutorialCanvas = tutorialCanvas;
        tutorial.btnResetManipulation = Ui<Button>("BtnReset", canvas);
        tutorial.btnScreenshot = Ui<Button>("BtnScreenshot", canvas);
        tutorial.btnLock = Ui<Button>("BtnLock", canvas);
        tutorial.highlightMode = Ui("HighlightMode", canvas);
        tutorial.highlightCamera = Ui("HighlightCamera", canvas);

        GameObject arUi = Go("ArUi");
        arUi.AddComponent<PlainUIEvents>();
        arUi.AddComponent<scr_Buttons>();
    }

    /// <summary>
    /// Built for ArMode: a rotating camera, the image target with the bundle loader, and a
    /// downloader.
    /// </summary>
    static void ArMode()
    {
        Basics(true);
        Camera.main.gameObject.AddComponent<scr_CamRotate>();
        GameObject target = Go("ImageTarget");
        target.AddComponent<AR3dController>();
        // The bundle name matches model.unity3d, which App.Start copies into StreamingAssets.
        target.AddComponent<LorvitraContentLoading1>().bundleName = "model";
        Go("Wheels").AddComponent<scr_wheels>();
        // With an offline start, App.url is a localhost address that nothing answers, so this
        // download has no server to reach.
        Go("Downloader").AddComponent<LorvitraDownloader>().urlOrigen = App.url + "/files/model.unity3d";
    }

    static void ModelLoading()
    {
        Basics(true);
        // Derived from order rather than written as a number: ModelPlacing is at index 11, and
        // reordering the list updates it.
        Go("Loading").AddComponent<LoadingContent>().sceneNum = System.Array.IndexOf(order, "ModelPlacing");
    }

    static void ModelPlacing()
    {
        Basics(true);
        // Tags the Player object with the Player tag.
        Go("Player").tag = "Player";
        AssetBundleLoader placer = Go("Placer").AddComponent<AssetBundleLoader>();
        // Adds Marker0, Marker1 and Marker2, in that order, to the loader's list.
        for (int i = 0; i < 3; i++) placer.markerList.Add(Go("Marker" + i));
    }
}
