/*
 * Drives the AR scenes through the host harness and checks what they produce. It covers the poster
 * video's response to the tracked image, the fade of the seek controls, models loaded from a
 * bundle and placed at saved poses, placement files saved and reloaded, and the bundle downloader.
 * Most tests start the app or a scene with Run and raise tracker states through the stub
 * trackable. They let simulated time pass with Player, then read the log and the HTTP requests the
 * app made. Static fields such as MarkerManager1.canStartTracking and LoadingContent's fields are
 * set or cleared at the start of the tests that read them, because static values outlive a scene
 * change.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
#pragma warning disable SYSLIB0011
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class ArTests
{
    [Serializable]
    class Other { public int x = 1; }

    /// <summary>
    /// Vectors count as equal when they are less than 0.01 apart, which absorbs float error from
    /// parenting and quaternion maths.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.01f, want + " != " + got); }

    /// <summary>
    /// Compares by the absolute dot product, because q and -q give the same rotation. A dot above
    /// 0.9999 means cos(θ/2) &gt; 0.9999, so the two rotations differ by less than about 1.6
    /// degrees.
    /// </summary>
    static void Near(Quaternion want, Quaternion got) { Assert.True(Mathf.Abs(Quaternion.Dot(want, got)) > 0.9999f, want.eulerAngles + " != " + got.eulerAngles); }

    /// <summary>
    /// Sets the scene's trackable status, which the stub passes to every registered handler along
    /// with the previous status, as the camera would on finding or losing the poster.
    /// </summary>
    static void Track(TrackableBehaviour.Status status) { Run.Find<TrackableBehaviour>().SetStatus(status); }

    /// <summary>The example's poster scene loaded directly, with the first streaming experience at the given delay.</summary>
    static VideoController Poster(float timeToFullScreen)
    {
        // The first test shows the app itself clears this flag once the video has moved into the
        // camera, so each helper sets it again before starting.
        MarkerManager1.canStartTracking = true;
        Run.Start("ImageRecognition");
        // Takes the third entry of the shipped data.json experiences and wraps it as the streaming
        // item, without going through the menu.
        SerializedStreaming chosen = new SerializedStreaming(JsonUtility.FromJson<SerializedItemList>(App.Content("data.json")).experiences[2]);
        chosen.timeToFullScreen = timeToFullScreen;
        // Stored in the shared DataController before ArScene_01 loads, so the scene starts with
        // this item already chosen.
        Singleton<DataController>.Instance.activeStrVideo = chosen;
        Run.Load("ArScene_01");
        Player.Frame();
        return Run.Find<VideoController>();
    }

    /// <summary>The n-th streaming item chosen in the menu, then the menu's AR button.</summary>
    static VideoController PosterFromMenu(int n)
    {
        MarkerManager1.canStartTracking = true;
        Run.Menu();
        // The menu must list exactly two streaming items before one is picked, so n of 1 or 2
        // picks the first or second of them.
        Assert.True(Run.Until(() => UnityEngine.Object.FindObjectsOfType<AugmentToExperience>().Count(e => e.expType == AugmentToExperience.ExpType.VideoStreaming) == 2, 15));
        Run.Find<AugmentToExperience>(n, e => e.expType == AugmentToExperience.ExpType.VideoStreaming).ChangeToExperience();
        // Goes through the same permission and tracker start-up path as the menu's AR button
        // before the scene loads.
        Run.Find<SuperSceneLoaderHandler>().LoadNextScene("ArScene_01");
        Assert.True(Run.Loaded("ArScene_01"));
        Player.Frame();
        return Run.Find<VideoController>();
    }

    /// <summary>Saved prefs and the example's model bundle, then the loading scene.</summary>
    static void LoadModel(int expType)
    {
        // ExpType decides how ModelPlacing treats the model: these tests use 3 for a free saved
        // pose, 5 for a marker and 2 for a video.
        PlayerPrefs.SetInt("ExpType", expType);
        PlayerPrefs.SetString("aBundleName", "model.unity3d");
        // Overwrite is on because one test calls this three times, and File.Copy without it throws
        // once the destination exists.
        File.Copy(Path.Combine(App.contentFolder, "files", "model.unity3d"), Path.Combine(Application.persistentDataPath, "model.unity3d"), true);
        Run.Load("ModelLoading");
    }

    /// <summary>
    /// Unity names an instantiated copy by appending (Clone), so this finds the first copy of the
    /// object named model.
    /// </summary>
    static Transform Model() { return Run.Find<Transform>(1, t => t.name == "model(Clone)"); }

    [Fact]
    public void PosterVideoChosenInTheMenuPlaysMovesIntoTheCameraAndOffersTheLink()
    {
        VideoController video = PosterFromMenu(1);
        TransitionToFullScreen transition = Run.Find<TransitionToFullScreen>();

        // Finding the poster hides the play button and shows the video with the world-space
        // loading panel until the first frame arrives.
        Track(TrackableBehaviour.Status.TRACKED);
        Assert.False(video.btnPlay.activeSelf);
        Assert.True(video.videoTexture.activeSelf);
        Assert.True(video.loadingPanelWorldCanvas.gameObject.activeSelf);
        Assert.True(Run.Until(() => Run.Printed("First frame ready"), 20));
        // The first streaming item plays stream.mp4, and it is requested exactly once.
        Assert.Equal(1, Run.Asked("GET", "/videos/stream.mp4").Length);
        Assert.False(video.loadingPanelFullScreen.gameObject.activeSelf);
        Assert.False(video.loadingPanelWorldCanvas.gameObject.activeSelf);

        Assert.True(Run.Until(() => Run.Printed("Finished Playing"), 20));
        Assert.True(video.btnUrl.gameObject.activeSelf);
        Assert.Equal("Poster video", video.btnUrl.GetComponentInChildren<Text>().text);

        // After playback the app clears canStartTracking and moves the video into the camera. The
        // back image then fades in and the texture scales toward 0.375 in x and y.
        Assert.True(Run.Until(() => !MarkerManager1.canStartTracking, 20));
        Assert.True(video.GetVideoInCamera());
        Assert.True(Run.Until(() => transition.backImage.color.a > 0.9f, 20));
        Assert.True(Run.Until(() => Vector3.Distance(new Vector3(0.375f, 0.375f, 1), transition.videoTexture.localScale) < 0.05f, 10));
        // The moved texture ends up as a child of the video player's transform.
        Assert.Same(video.videoPlayer.transform, transition.videoTexture.parent);

        // Losing the poster now changes nothing: the video stays in the camera and the player is
        // not closed. This differs from the loss in the third test, which happens while the video
        // is still on the poster.
        Track(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(video.btnPlay.activeSelf);
        Assert.False(video.loadingPanelFullScreen.gameObject.activeSelf);
        Assert.True(video.GetVideoInCamera());
        Assert.False(Run.Printed("Closing Media Player"));
    }

    [Fact]
    public void SecondPosterVideoPlaysItsOwnVideoOnThePosterWithItsLinkAndReopensWhenFoundAgain()
    {
        VideoController video = PosterFromMenu(2);
        Track(TrackableBehaviour.Status.TRACKED);
        Assert.True(Run.Until(() => Run.Printed("First frame ready"), 20));
        // Only the trailer is requested, never stream.mp4, so each menu item plays its own file.
        Assert.Equal((1, 0), (Run.Asked("GET", "/videos/trailer.mp4").Length, Run.Asked("GET", "/videos/stream.mp4").Length));
        Assert.True(video.videoTexture.activeSelf);
        Assert.False(video.GetVideoInCamera());
        Assert.True(Run.Until(() => Run.Printed("Finished Playing"), 20));
        Assert.Equal("Trailer", video.btnUrl.GetComponentInChildren<Text>().text);
        video.OpenURL();
        Assert.True(Run.Printed("OpenURL: https://www.example.com/trailer"));

        // Losing the poster hides the texture. After a frame, finding it again requests the
        // trailer a second time, so the video is fetched again rather than reused.
        Track(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(video.videoTexture.activeSelf);
        Player.Frame();
        Track(TrackableBehaviour.Status.TRACKED);
        Assert.True(Run.Until(() => Run.Asked("GET", "/videos/trailer.mp4").Length == 2, 10));
        Assert.True(video.videoTexture.activeSelf);
    }

    [Fact]
    public void PosterVideoRulesWithoutAutoplayOnTheImageFullScreenAndLost()
    {
        VideoController video = Poster(0);
        TransitionToFullScreen transition = Run.Find<TransitionToFullScreen>();
        // With autoplay off, finding the poster offers the play button and leaves the player
        // object inactive.
        video.myAutoplay = false;
        Track(TrackableBehaviour.Status.TRACKED);
        Assert.True(video.btnPlay.activeSelf);
        Assert.False(video.videoPlayer.gameObject.activeSelf);

        // A restart with 1 keeps the video on the poster, with the world loading panel shown and
        // no slider or full-screen panel. The call with 0 further down opens it full screen
        // instead.
        video.RestartVideoInstance(1f);
        Assert.False(video.GetVideoInCamera());
        Assert.False(video.btnPlay.activeSelf);
        Assert.True(video.videoTexture.activeSelf);
        Assert.True(video.loadingPanelWorldCanvas.gameObject.activeSelf);
        Assert.False(video.mySlider.gameObject.activeSelf);
        Assert.False(video.loadingPanelFullScreen.gameObject.activeSelf);
        Assert.True(Run.Until(() => Run.Printed("First frame ready"), 20));
        // After 0.3 seconds of play on the poster, canStartTracking is still set, unlike after the
        // move into the camera in the first test.
        Player.Play(0.3f);
        Assert.True(MarkerManager1.canStartTracking);

        // Rotating turns the texture 90 degrees about x and shifts it to z 360; unrotating puts
        // them back to identity and zero.
        video.SetTextureRotated(true);
        Near(Quaternion.Euler(90, 0, 0), video.videoTexture.transform.localRotation);
        Near(new Vector3(0, 0, 360), video.videoTexture.transform.localPosition);
        video.SetTextureRotated(false);
        Near(Quaternion.identity, video.videoTexture.transform.localRotation);
        Near(Vector3.zero, video.videoTexture.transform.localPosition);

        // Lost while the video is on the poster, the player closes and the search UI returns.
        Track(TrackableBehaviour.Status.NOT_FOUND);
        Assert.True(Run.Printed("Closing Media Player"));
        Assert.False(video.videoTexture.activeSelf);
        Assert.False(video.btnPlay.activeSelf);
        Assert.True(video.searchUI.activeSelf);

        video.RestartVideoInstance(0f);
        Assert.True(video.GetVideoInCamera());
        Assert.True(video.fullScreenBackGround.activeSelf);
        Assert.True(video.videoTextureFullScreen.activeSelf);
        Assert.True(video.loadingPanelFullScreen.gameObject.activeSelf);
        Assert.False(video.searchUI.activeSelf);

        // Black is set first, so the check shows that MyStopAllRoutines itself clears the back
        // image.
        transition.backImage.color = Color.black;
        transition.MyStopAllRoutines();
        Assert.Equal(Color.clear, transition.backImage.color);
        Canvas reference = transition.referenceCanvas.GetComponent<Canvas>();
        float planeDistance = reference.planeDistance;
        // With the camera raised 2 units, two rounds of the approach routine must leave the plane
        // distance exactly 2 higher, not 4.
        Camera.main.transform.position = new Vector3(0, 2, 0);
        for (int i = 0; i < 2; i++)
        {
            transition.TextureApproachRoutine(0, 0, 640, 360);
            Player.Play(0.1f);
            transition.MyStopAllRoutines();
        }
        Assert.Equal(planeDistance + 2, reference.planeDistance);

        // Auto-URL opens the poster link on completion and hides the link button. With no link and
        // no auto-URL, the button also stays hidden.
        video.myAutoURL = true;
        video.OnCompletePlayback();
        Assert.True(Run.Printed("OpenURL: https://www.example.com/poster"));
        Assert.False(video.btnUrl.gameObject.activeSelf);
        video.hasLink = false;
        video.myAutoURL = false;
        video.OnCompletePlayback();
        Assert.False(video.btnUrl.gameObject.activeSelf);
    }

    [Fact]
    public void SeekControlsFadeInAndOutAndATapRestartsTheWait()
    {
        Poster(0);
        SeekFade seek = Run.Find<SeekFade>();
        // At start the seek button is hidden and the control group is fully transparent.
        Assert.False(seek.seekButton.gameObject.activeSelf);
        Assert.Equal(0, seek.cGroup.alpha);

        seek.seekButton.gameObject.SetActive(true);
        // Showing the controls hides the seek button, fades the group in and makes it interactable
        // within 2 seconds.
        seek.AppearVideoControl();
        Assert.False(seek.seekButton.gameObject.activeSelf);
        Assert.True(Run.Until(() => seek.cGroup.alpha == 1 && seek.cGroup.interactable, 2));
        Player.Play(3);
        // A second call 3 seconds in restarts the wait. Six seconds after the first call the
        // controls are still fully shown, and only within the next 5 do they give way to the seek
        // button.
        seek.AppearVideoControl();
        Player.Play(3);
        Assert.False(seek.seekButton.gameObject.activeSelf);
        Assert.Equal(1, seek.cGroup.alpha);
        Assert.True(Run.Until(() => seek.seekButton.gameObject.activeSelf, 5));
        // The fade-out ends at alpha 0 with the group neither interactable nor blocking raycasts,
        // so taps reach what lies beneath it.
        Assert.True(Run.Until(() => seek.cGroup.alpha == 0, 3));
        Assert.False(seek.cGroup.interactable || seek.cGroup.blocksRaycasts);
    }

    [Fact]
    public void ModelFromABundleIsPlacedAtTheSavedPose()
    {
        Run.Start("VersionChecker");
        // Cleared first so the final check reads the value this load leaves. A Unity object
        // converts to false when it is null or destroyed.
        LoadingContent.aBundleActual = null;
        // The saved rotation (0, 0.7071068, 0, 0.7071068) is a 90-degree turn about y, since sin
        // 45° and cos 45° are both about 0.7071. That is why it is compared with Euler(0, 90, 0).
        FilePos.Save(new ModelInfo("positions", new ACVector3(1, 2, 3), new ACQuaternion(0, 0.7071068f, 0, 0.7071068f), new ACVector3(2, 2, 2)));
        LoadModel(3);
        Player.Play(1.5f);
        Assert.False(Run.Printed("Scene loaded: ModelPlacing"));
        Assert.True(Run.Loaded("ModelPlacing"));
        Player.Frame();
        Transform model = Model();
        Near(new Vector3(1, 2, 3), model.position);
        Near(Quaternion.Euler(0, 90, 0), model.rotation);
        Near(new Vector3(2, 2, 2), model.localScale);
        Assert.False(LoadingContent.aBundleActual);
    }

    [Fact]
    public void MarkerTypeParentsTheModelAndVideoTypeFindsItsVideo()
    {
        Run.Start("VersionChecker");
        PlayerPrefs.SetString("ExpID", "car");
        // Marker index 1 puts the model under the second of the three markers with the saved local
        // position and scale, and switches the other two markers off.
        FilePos.SaveAR(new ARModelInfo("car", new ACVector3(0.5f, 0, 0), new ACQuaternion(0, 0, 0, 1), new ACVector3(0.01f, 0.01f, 0.01f), 1));
        LoadModel(5);
        Assert.True(Run.Loaded("ModelPlacing"));
        Player.Frame();
        AssetBundleLoader placer = UnityEngine.Object.FindObjectOfType<AssetBundleLoader>();
        Transform model = Model();
        Assert.Same(placer.markerList[1].transform, model.parent);
        Near(new Vector3(0.5f, 0, 0), model.localPosition);
        Near(new Vector3(0.01f, 0.01f, 0.01f), model.localScale);
        Assert.Equal(new[] { false, true, false }, placer.markerList.Select(m => m.activeSelf));

        // An ID with no saved placement gets the LoadAR defaults checked in the next test: scale
        // 0.002 and marker index -1. The model therefore has no parent and every marker stays
        // active.
        PlayerPrefs.SetString("ExpID", "unsaved");
        LoadModel(5);
        // Counting the log lines tells this second ModelPlacing load apart from the first.
        Assert.True(Run.Until(() => Player.Output.Count(l => l == "Scene loaded: ModelPlacing") == 2, 10));
        Player.Frame();
        // Looked up again because the reload replaced the scene's objects.
        placer = UnityEngine.Object.FindObjectOfType<AssetBundleLoader>();
        Assert.Null(Model().parent);
        Near(new Vector3(0.002f, 0.002f, 0.002f), Model().localScale);
        Assert.All(placer.markerList, m => Assert.True(m.activeSelf));
        Assert.False(LoadingContent.aBundleActual);

        // For type 2 the test writes model.mp4 in the data folder and expects that file's path,
        // joined with a forward slash.
        LoadingContent.videoActual = null;
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "model.mp4"), "video");
        LoadModel(2);
        Assert.True(Run.Until(() => LoadingContent.videoActual != null, 10));
        Assert.Equal(Application.persistentDataPath + "/model.mp4", LoadingContent.videoActual);
    }

    [Fact]
    public void SavedPlacementsRoundTripAcrossStartsWithDefaultsAndRefuseOtherTypes()
    {
        // Both starts share one data folder, so the second start reads what the first one saved.
        string folder = Run.NewFolder();
        Run.Start("VersionChecker", folder: folder);
        FilePos.Save(new ModelInfo("m", new ACVector3(1, 2, 3), new ACQuaternion(0.1f, 0.2f, 0.3f, 0.4f), new ACVector3(4, 5, 6)));
        FilePos.SaveAR(new ARModelInfo("a", new ACVector3(7, 8, 9), new ACQuaternion(0.5f, 0.6f, 0.7f, 0.8f), new ACVector3(10, 11, 12), 2));
        Run.Start("VersionChecker", folder: folder);
        ModelInfo m = FilePos.Load("m");
        Assert.Equal(("m", 1f, 2f, 3f, 0.1f, 0.2f, 0.3f, 0.4f, 4f, 5f, 6f), (m.name, m.positions.x, m.positions.y, m.positions.z,
            m.rotations.x, m.rotations.y, m.rotations.z, m.rotations.w, m.scales.x, m.scales.y, m.scales.z));
        ARModelInfo a = FilePos.LoadAR("a");
        Assert.Equal(("a", 7f, 8f, 9f, 0.5f, 0.6f, 0.7f, 0.8f, 10f, 11f, 12f, 2), (a.name, a.positions.x, a.positions.y, a.positions.z,
            a.rotations.x, a.rotations.y, a.rotations.z, a.rotations.w, a.scales.x, a.scales.y, a.scales.z, a.markerIndex));

        // Names that were never saved give defaults: zero position and unit scale for a model; for
        // an AR model, zero position, scale 0.002 and marker index -1.
        ModelInfo none = FilePos.Load("none");
        Assert.Equal((0f, 0f, 0f, 1f, 1f, 1f), (none.positions.x, none.positions.y, none.positions.z, none.scales.x, none.scales.y, none.scales.z));
        ARModelInfo noneAR = FilePos.LoadAR("none");
        Assert.Equal((0f, 0.002f, 0.002f, 0.002f, -1), (noneAR.positions.x, noneAR.scales.x, noneAR.scales.y, noneAR.scales.z, noneAR.markerIndex));

        // A file holding a different serialised type must make both loaders throw
        // SerializationException instead of returning an object.
        using (FileStream file = File.Create(Application.persistentDataPath + "/other.3dp")) new BinaryFormatter().Serialize(file, new Other());
        File.Copy(Application.persistentDataPath + "/other.3dp", Application.persistentDataPath + "/otherAR.3dp");
        Assert.Throws<SerializationException>(() => FilePos.Load("other"));
        Assert.Throws<SerializationException>(() => FilePos.LoadAR("otherAR"));
    }

    [Fact]
    public void ArModeHoldsTheBundledModelOnTheTarget()
    {
        Run.Start("ArMode");
        AR3dController target = Run.Find<AR3dController>();
        // The bundled model becomes the target's only child, at local position zero and scale
        // 0.008.
        Assert.True(Run.Until(() => target.transform.childCount == 1, 10));
        Transform model = target.transform.GetChild(0);
        Assert.Equal("model(Clone)", model.name);
        Near(new Vector3(0.008f, 0.008f, 0.008f), model.localScale);
        Near(Vector3.zero, model.localPosition);
        Assert.False(LorvitraContentLoading1.aBundleActual);
    }

    [Fact]
    public void DownloaderFetchesItsBundleThenStartsLoadingAndWaitsOnAMissingOne()
    {
        Run.Start("VersionChecker");
        // A downloader pointed at a bundle the server lacks must not start loading within one
        // second.
        new GameObject("Downloader").AddComponent<LorvitraDownloader>().urlOrigen = App.url + "/files/none.unity3d";
        Player.Play(1);
        Assert.False(Run.Printed("Starting Loading Asset."));

        // Under ArMode the bundle is saved as android.unity3d, byte for byte the served
        // model.unity3d. Loading starts exactly once and is still logged only once after a further
        // 0.2 seconds.
        Run.Start("ArMode");
        string path = Application.persistentDataPath + "/android.unity3d";
        Assert.True(Run.Until(() => Run.Printed("Starting Loading Asset."), 10));
        Player.Play(0.2f);
        Assert.Single(Player.Output, l => l.Contains("Starting Loading Asset."));
        Assert.Equal(File.ReadAllBytes(Path.Combine(App.contentFolder, "files", "model.unity3d")), File.ReadAllBytes(path));
        Assert.NotEmpty(Run.Asked("GET", "/files/model.unity3d"));
    }

    [Fact]
    public void MarkerContentIsTurnedAtAwake()
    {
        Run.Start("ArScene_01");
        // The world canvas must carry the turn Euler(-90, 180, 0) in its local rotation right
        // after the scene starts.
        Transform canvas = Run.Named("WorldCanvas").transform;
        Near(Quaternion.Euler(-90, 180, 0), canvas.localRotation);
    }
}
