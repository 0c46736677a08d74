// The 360 photo and 360 video scenes: their loading scenes and their theatres.
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Built for PhotoLoading.
    /// </summary>
    static void PhotoLoading()
    {
        Transform canvas = Basics(true);
        PhotoDownloader downloader = Go("PhotoDownloader").AddComponent<PhotoDownloader>();
        downloader.progressText = Ui<Text>("Progress", canvas);
        // The same data endpoint that the Splash scene reads.
        downloader.url = App.url + "/api/v0/data";
    }

    /// <summary>
    /// Built for 360PhotoTeather. This is the only scene whose Basics call disables the gaze input
    /// module.
    /// </summary>
    static void PhotoTeather()
    {
        Basics(false);
        GvrViewer viewer = Go("GvrViewer").AddComponent<GvrViewer>();
        GameObject sphere = Go("PhotoSphere");
        // Tags the sphere with Photo.
        sphere.tag = "Photo";
        sphere.AddComponent<MeshRenderer>();
        sphere.AddComponent<PhotoManager>();
        sphere.AddComponent<DragAndRotate>();
        Go("Loader").AddComponent<LorvitraContentLoading>();
        Go("StatsSender").AddComponent<StatsSender>();

        GameObject ui = Go("UI");
        PhotoUIController photoUi = ui.AddComponent<PhotoUIController>();
        // The gyroscope and VR canvases each get their own Prev and Next buttons. Each canvas is
        // 1080 by 1920 under the UI object.
        photoUi.gyroCavas = Ui("GyroCanvas", ui.transform, 1080, 1920);
        photoUi.gyroCavas.AddComponent<Canvas>();
        photoUi.gyroPrevButton = Ui<Button>("Prev", photoUi.gyroCavas.transform);
        photoUi.gyroNextButton = Ui<Button>("Next", photoUi.gyroCavas.transform);
        photoUi.vrCanvas = Ui("VrCanvas", ui.transform, 1080, 1920);
        photoUi.vrCanvas.AddComponent<Canvas>();
        photoUi.vrPrevButton = Ui<Button>("Prev", photoUi.vrCanvas.transform);
        photoUi.vrNextButton = Ui<Button>("Next", photoUi.vrCanvas.transform);
        photoUi.gazeRenderer = Ui("GazePointer", ui.transform, 40, 40);
        photoUi.gazeRenderer.AddComponent<Image>();

        GameObject hotSpots = Go("HotSpots");
        hotSpots.AddComponent<HotSpotManager>();
        // Hotspots sit 10 units out along z and along x.
        HotSpot(hotSpots.transform, "Lighthouse", new Vector3(0, 0, 10));
        HotSpot(hotSpots.transform, "Boat", new Vector3(10, 0, 0));
        // Both labels sit 3 units above their hotspot.
        Billboard2 board = Go("LighthouseLabel", hotSpots.transform).AddComponent<Billboard2>();
        board.transform.position = new Vector3(0, 3, 10);
        // Camera.main is the camera Basics made and tagged just above.
        board.target = Camera.main.gameObject;
        board.damping = 2;
        Go("BoatLabel", hotSpots.transform).AddComponent<CopyPlayerRotation>().transform.position = new Vector3(10, 3, 0);
        // The title sits 3 units below eye level and 8 units along z.
        Go("Title", hotSpots.transform).AddComponent<DampedLookAt>().transform.position = new Vector3(0, -3, 8);

        GameObject controller = Go("Controller");
        UiContentManager content = controller.AddComponent<UiContentManager>();
        // Each Extra call adds three objects under UI, for example HarbourCommon, HarbourGyro and
        // HarbourCardboard.
        content.photoExtraElements.extraElementList.Add(Extra("Harbour", ui.transform));
        content.photoExtraElements.extraElementList.Add(Extra("Beach", ui.transform));
        PhotoTeatherController teather = controller.AddComponent<PhotoTeatherController>();
        teather.vrController = viewer;
        controller.AddComponent<PinchZoom>();
        LorvitraVrInput input = controller.AddComponent<LorvitraVrInput>();
        // Points back to MainMenu2, and to the two canvases and the gaze pointer built above.
        input.previousSceneName = "MainMenu2";
        input.vrCanvas = photoUi.vrCanvas;
        input.gyroCanvas = photoUi.gyroCavas;
        input.reticle = photoUi.gazeRenderer;
    }

    /// <summary>A hotspot: a button under a box collider tagged Button; a click hides it.</summary>
    static void HotSpot(Transform parent, string name, Vector3 position)
    {
        GameObject spot = Go(name, parent);
        spot.tag = "Button";
        spot.transform.position = position;
        // Turns the hotspot to face the origin, where Basics leaves the camera.
        spot.transform.LookAt(Vector3.zero);
        // A thin 2 by 2 by 0.2 collider.
        spot.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
        // The listener captures spot, so a click hides that hotspot only.
        spot.AddComponent<Button>().onClick.AddListener(() => spot.SetActive(false));
    }

    /// <summary>The extra content shown over one photo: common, gyroscope and Cardboard elements.</summary>
    static ExtraContentIn360 Extra(string photo, Transform parent)
    {
        // The entry's name is the photo name; each list gets one object.
        var extra = new ExtraContentIn360 { name = photo };
        extra.commonElementList.Add(Go(photo + "Common", parent));
        extra.gyroElementList.Add(Go(photo + "Gyro", parent));
        extra.cardboardElementList.Add(Go(photo + "Cardboard", parent));
        return extra;
    }

    /// <summary>
    /// Built for VideoLoading.
    /// </summary>
    static void VideoLoading()
    {
        Transform canvas = Basics(true);
        Go("VideoDownloader").AddComponent<VideoDownloader>().progressText = Ui<Text>("Progress", canvas);
    }

    /// <summary>
    /// Built for "video360teather 1". The controller holds the theatre, its Fade, MpEvents and VR
    /// input.
    /// </summary>
    static void VideoTeather()
    {
        Transform canvas = Basics(true);
        Go("GvrViewer").AddComponent<GvrViewer>();
        MediaPlayer player = Go("MediaPlayer").AddComponent<MediaPlayer>();
        GameObject controller = Go("Controller");
        TeatherController teather = controller.AddComponent<TeatherController>();
        teather.mediaPlayer = player;
        // Fader returns the Fade it put on the controller; its panel goes on the canvas.
        teather.fade = Fader(controller, canvas);
        MpEvents events = controller.AddComponent<MpEvents>();
        events.mp = player;
        // Here MpEvents gets the theatre controller in sController, while ArScene sets vController
        // instead.
        events.sController = teather;
        LorvitraVrInput input = controller.AddComponent<LorvitraVrInput>();
        input.previousSceneName = "MainMenu2";
        // The reticle is a 40 by 40 image on the canvas.
        input.reticle = Ui("GazePointer", canvas, 40, 40);
        input.reticle.AddComponent<Image>();
    }
}
