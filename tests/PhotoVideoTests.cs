/*
 * End-to-end tests that start the app through Run and check its 360 photo and video experiences:
 * downloads, stored files, server requests, the theatre modes, and touch and gaze input. Each test
 * opens the main menu with Run.Menu or Theatre, then advances play with Run.Until, Player.Play or
 * Player.Frame. It then inspects Player.Output log lines such as "Scene loaded: X", the content
 * server's recorded requests, and live scene objects. Static state persists beyond a single test,
 * including the DataController singleton, PlayerPrefs, App.server.answers and the MpEvents
 * handlers, so tests clear the answers and unsubscribe the handlers after use.
 */
using System;
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Mode = SceneController.VideoMode;
using Exp = AugmentToExperience.ExpType;

public class PhotoVideoTests
{
    /// <summary>
    /// Each file is copied or served from App.contentFolder under files/ or videos/, and its name
    /// is also the PlayerPrefs key read for its stored date.
    /// </summary>
    const string Bundle = "photos.unity3d", Video = "drive360.mp4";

    static DataController Data { get { return Singleton<DataController>.Instance; } }

    /// <summary>
    /// Counts every matching log line, repeats included, whereas Run.Printed only tells whether one
    /// exists.
    /// </summary>
    static int Count(string text) { return Player.Output.Count(l => l.Contains(text)); }

    /// <summary>Does act, then plays until the scene loads once more.</summary>
    static bool Goes(string scene, Action act, float seconds = 20)
    {
        // The baseline is taken before act, so a load of the same scene that happened earlier
        // cannot satisfy the wait. The method returns false if no new load happens within seconds.
        int n = Count("Scene loaded: " + scene);
        act();
        return Run.Until(() => Count("Scene loaded: " + scene) > n, seconds);
    }

    /// <summary>
    /// Takes the first AugmentToExperience of that type. The download test instead takes the second
    /// Photo360 entry, which leads to the beach bundle.
    /// </summary>
    static void Choose(Exp type) { Run.Find<AugmentToExperience>(1, a => a.expType == type).ChangeToExperience(); }

    /// <summary>Plays until the scene loads, keeping the last progress text shown meanwhile.</summary>
    static string Progress(string scene)
    {
        string shown = null;
        Assert.True(Run.Until(() =>
        {
            // The label is sampled every frame because it is gone once the next scene loads. Empty
            // text is skipped so that a cleared label keeps the last message, and the result stays
            // null if nothing was ever shown.
            Text t = Object.FindObjectsOfType<Text>().FirstOrDefault(x => x.name == "Progress" && x.text != "");
            if (t) shown = t.text;
            return Run.Printed("Scene loaded: " + scene);
        }, 20));
        return shown;
    }

    /// <summary>
    /// Sets the touches and then advances one frame so that the input scripts read them.
    /// </summary>
    static void Touch(params Touch[] touches) { Input.SetNextTouches(touches); Player.Frame(); }

    /// <summary>
    /// The position already includes the move, so the finger was at (x - dx, y - dy) on the
    /// previous frame.
    /// </summary>
    static Touch Moved(float x, float y, float dx, float dy) { return new Touch { phase = TouchPhase.Moved, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) }; }

    /// <summary>Two fingers 400 px apart, each moving d px outwards.</summary>
    static void Pinch(float d) { Touch(Moved(340 - d, 960, -d, 0), Moved(740 + d, 960, d, 0)); }

    /// <summary>The menu, the photo chosen, its theatre with the bundle's photos loaded.</summary>
    static PhotoTeatherController Theatre()
    {
        // Photo textures arrive after the scene loads, so waiting for a non-empty photoList keeps
        // tests from seeing an empty theatre.
        Run.Menu();
        Assert.True(Goes("360PhotoTeather", () => Choose(Exp.Photo360)));
        Assert.True(Run.Until(() => Run.Find<PhotoManager>().photoList.Count > 0));
        return Run.Find<PhotoTeatherController>();
    }

    /// <summary>
    /// q and -q give the same rotation, so the sign of the dot product is ignored, and 0.9999
    /// allows for float error.
    /// </summary>
    static bool Same(Quaternion a, Quaternion b) { return Math.Abs(Quaternion.Dot(a, b)) > 0.9999f; }

    [Fact]
    public void ChosenPhotoIsDownloadedThenItsTheatreLoads()
    {
        Run.Menu();
        Run.Find<AugmentToExperience>(2, a => a.expType == Exp.Photo360).ChangeToExperience();
        Assert.StartsWith("Downloaded: ", Progress("360PhotoTeather"));
        // Only the last POST is checked, since the splash may already have posted to the same
        // path.
        var form = Run.Asked("POST", "/api/v0/data").Last().form;
        Assert.Equal(("android", Data.systemLanguage, "", SystemInfo.deviceUniqueIdentifier, "True"),
            (form["platform"], form["language"], form["detected_marker"], form["device"], form["save_stats"]));
        Assert.Single(Run.Asked("GET", "/files/beach.unity3d"));
        Assert.Empty(Run.Asked("GET", "/files/" + Bundle));
        // The stored bundle must match the served source byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(App.contentFolder, "files", "beach.unity3d")), File.ReadAllBytes(Data.writePath + "beach.unity3d"));
        Assert.Equal("Beach", Data.activePhoto360.mediaName);
        Assert.True(Run.Until(() => Run.Find<PhotoManager>().photoList.Count > 0));
        Assert.Equal(new[] { "beach_day", "beach_night" }, Run.Find<PhotoManager>().photoList.Select(t => t.name));
    }

    [Fact]
    public void PhotoDownloadUsesAStoredFileRetriesABadOneAndFallsBack()
    {
        Run.Menu();
        string file = Data.writePath + Bundle;
        // With the bundle already stored, the GET count must stay zero, and PlayerPrefs still gets
        // today's UTC date in default ToString form.
        File.Copy(Path.Combine(App.contentFolder, "files", Bundle), file);
        Assert.True(Goes("360PhotoTeather", () => Choose(Exp.Photo360), 10));
        Assert.Empty(Run.Asked("GET", "/files/" + Bundle));
        Assert.Equal(DateTime.Today.ToUniversalTime().ToString(), PlayerPrefs.GetString(Bundle));

        // A 401 status in the data answer makes the loading scene return to the menu instead of
        // the theatre.
        App.server.answers["/api/v0/data"] = "{\"result\":{\"ack\":0,\"status_code\":401,\"error_message\":\"refused\"}}";
        Assert.True(Goes("MainMenu2", () => Run.Load("PhotoLoading")));
        App.server.answers.Clear();
        // With no network, loading also falls back to the menu. Reachability is restored before
        // the next case.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.True(Goes("MainMenu2", () => Run.Load("PhotoLoading")));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        File.Delete(file);
        // A bad body is requested three times, the broken file is deleted, and the menu opens
        // again.
        App.server.answers["/files/" + Bundle] = "not the bundle";
        // This baseline proves that none of the failing or cancelled loads below open the photo
        // theatre.
        int teathers = Count("Scene loaded: 360PhotoTeather");
        Assert.True(Goes("MainMenu2", () => Run.Load("PhotoLoading")));
        Assert.Equal(3, Run.Asked("GET", "/files/" + Bundle).Length);
        Assert.False(File.Exists(file));

        App.server.answers.Clear();
        // Waiting for the "Descarga de archivo." log line ensures that the cancel hits a download
        // already in progress.
        int started = Count("Descarga de archivo.");
        Run.Load("PhotoLoading");
        Assert.True(Run.Until(() => Count("Descarga de archivo.") > started));
        Assert.True(Goes("ArMode", () => Run.Find<PhotoDownloader>().CancelDownload()));
        Assert.Equal(teathers, Count("Scene loaded: 360PhotoTeather"));
    }

    [Fact]
    public void PhotoTheatreShowsTheBundleAndSwitchesModes()
    {
        PhotoTeatherController teather = Theatre();
        PhotoManager photos = Run.Find<PhotoManager>();
        PhotoUIController ui = Run.Find<PhotoUIController>();
        Assert.Equal(new[] { "harbour_day", "harbour_night" }, photos.photoList.Select(t => t.name));
        // The first photo becomes the main texture of the PhotoManager's renderer.
        Assert.Same(photos.photoList[0], photos.GetComponent<Renderer>().material.mainTexture);
        var extras = Run.Find<UiContentManager>().photoExtraElements.extraElementList;
        // Checks one mode. In cardboard, the VR canvas, the gaze image and GVR VR mode are on, and
        // hotspot colliders are off. The first extra's common element is always shown and its gyro
        // or cardboard element follows the mode, while every element of the second extra stays
        // hidden.
        Action<bool> shows = cardboard =>
        {
            Assert.Equal(cardboard ? Mode.Cardboard : Mode.Gyroscope, teather.videoMode);
            Assert.Equal((cardboard, !cardboard, cardboard, cardboard), (ui.vrCanvas.activeSelf, ui.gyroCavas.activeSelf,
                ui.gazeRenderer.GetComponent<Image>().enabled, GvrViewer.Instance.VRModeEnabled));
            Assert.All(Run.Find<HotSpotManager>().GetComponentsInChildren<Collider>(true), c => Assert.Equal(!cardboard, c.enabled));
            Assert.Equal((true, !cardboard, cardboard), (extras[0].commonElementList[0].activeSelf, extras[0].gyroElementList[0].activeSelf, extras[0].cardboardElementList[0].activeSelf));
            Assert.False(extras[1].commonElementList[0].activeSelf || extras[1].gyroElementList[0].activeSelf || extras[1].cardboardElementList[0].activeSelf);
        };
        shows(false);
        teather.ToggleVideoMode();
        shows(true);
        // The field of view is set to 40 in cardboard, and returning to gyroscope brings it back
        // to 60.
        Camera.main.fieldOfView = 40;
        teather.ToggleVideoMode();
        shows(false);
        Assert.Equal(60, Camera.main.fieldOfView);
    }

    [Fact]
    public void HotspotsAreTouchedInGyroscopeModeOnlyAndUnmatchedExtrasStayHidden()
    {
        PhotoTeatherController teather = Theatre();
        GameObject spot = Run.Named("Lighthouse");
        // A tap at screen centre, 540 by 960, in gyroscope mode deactivates the Lighthouse spot.
        // Switching to cardboard reactivates it, and taps there leave it active.
        Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 960) });
        Assert.False(spot.activeSelf);
        teather.ToggleVideoMode();
        Assert.True(spot.activeSelf);
        Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 960) });
        Assert.True(spot.activeSelf);
        teather.ToggleVideoMode();
        // A moved touch does not count as a tap; only a Began touch hides the spot.
        Touch(Moved(540, 960, 5, 0));
        Assert.True(spot.activeSelf);
        Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 960) });
        Assert.False(spot.activeSelf);

        // Lake has no matching extras, so every extra element stays hidden in both modes.
        Data.activePhoto360.mediaName = "Lake";
        Run.Load("360PhotoTeather");
        teather = Run.Find<PhotoTeatherController>();
        var all = Run.Find<UiContentManager>().photoExtraElements.extraElementList
            .SelectMany(x => x.commonElementList.Concat(x.gyroElementList).Concat(x.cardboardElementList)).ToList();
        Assert.All(all, x => Assert.False(x.activeSelf));
        teather.ToggleVideoMode();
        Assert.All(all, x => Assert.False(x.activeSelf));
    }

    [Fact]
    public void GazeFillsTheReticleThenTogglesOrGoesBack()
    {
        PhotoTeatherController teather = Theatre();
        LorvitraVrInput input = Run.Find<LorvitraVrInput>();
        Image reticle = input.reticle.GetComponent<Image>();
        // With a 0.6 s trigger time, 0.2 s of gaze leaves the reticle partly filled. Stop resets
        // the fill to 1, a new gaze drops it below 0.5, and 0.8 s later the fill is back to 1.
        input.timeToTriggerActions = 0.6f;
        input.StartGaze();
        Player.Play(0.2f);
        Assert.InRange(reticle.fillAmount, 0.1f, 0.9f);
        input.Stop();
        Player.Play(0.1f);
        Assert.Equal(1f, reticle.fillAmount);
        input.StartGaze();
        Player.Frame();
        Assert.True(reticle.fillAmount < 0.5f);
        Player.Play(0.8f);
        Assert.Equal(1f, reticle.fillAmount);

        // The mode switches only after the gaze time, so it is still gyroscope at 0.2 s and
        // cardboard within 3 s.
        input.StartToggleVRMode();
        Player.Play(0.2f);
        Assert.Equal(Mode.Gyroscope, teather.videoMode);
        Assert.True(Run.Until(() => teather.videoMode == Mode.Cardboard, 3));
        Assert.True(Goes("MainMenu2", input.StartBackToScene));

        // previousSceneName comes from Data.lastScene, and an empty value falls back to MainMenu2.
        Data.lastScene = "VersionChecker";
        Run.Load("360PhotoTeather");
        Assert.Equal("VersionChecker", Run.Find<LorvitraVrInput>().previousSceneName);
        Assert.True(Goes("VersionChecker", Run.Find<PhotoUIController>().LoadPrevScene));
        Data.lastScene = "";
        Run.Load("360PhotoTeather");
        Assert.Equal("MainMenu2", Run.Find<LorvitraVrInput>().previousSceneName);
    }

    [Fact]
    public void PinchZoomsWithinLimitsAndOneFingerDragTurnsThePhoto()
    {
        Theatre();
        Camera cam = Camera.main;
        Transform sphere = Run.Find<DragAndRotate>().transform;
        // A 10 px outward pinch from 60 gives 50, and an equal inward pinch restores 60. Larger
        // pinches clamp the field of view to the limits 25 and 95.
        Pinch(10);
        Assert.Equal(50, cam.fieldOfView, 3);
        Pinch(-10);
        Assert.Equal(60, cam.fieldOfView, 3);
        Pinch(100);
        Assert.Equal(25, cam.fieldOfView);
        Pinch(-200);
        Assert.Equal(95, cam.fieldOfView);
        Run.Find<PinchZoom>().ResetZoom();
        Assert.Equal(60, cam.fieldOfView);
        // In orthographic mode the size changes instead, from 40 to 30, while the field of view
        // stays 60. Pinching never turns the sphere.
        cam.orthographic = true;
        cam.orthographicSize = 40;
        Pinch(10);
        Assert.Equal((30f, 60f), (cam.orthographicSize, cam.fieldOfView));
        Assert.True(Same(Quaternion.identity, sphere.rotation));

        // Per the expected rotation, 360 px sideways gives a yaw of -90 and 40 px upward gives a
        // pitch of -10, which is 4 px per degree.
        Touch(Moved(500, 900, 360, 0));
        Touch(Moved(500, 900, 0, 40));
        Assert.True(Same(Quaternion.Euler(0, -90, 0) * Quaternion.Euler(-10, 0, 0), sphere.rotation));
        // With VR mode on, a drag leaves the rotation unchanged.
        GvrViewer.Instance.VRModeEnabled = true;
        Quaternion turned = sphere.rotation;
        Touch(Moved(500, 900, 40, 40));
        Assert.True(Same(turned, sphere.rotation));
        Run.Find<DragAndRotate>().ResetRotation();
        Assert.True(Same(Quaternion.identity, sphere.rotation));
    }

    [Fact]
    public void ChosenVideoIsDownloadedThenPlaysInItsTheatre()
    {
        Run.Menu();
        // MpEvents uses static events, so the handlers are removed in finally to keep them from
        // counting events in other tests.
        int played = 0, completed = 0, closed = 0;
        MpEvents.OnPlayedAction onPlayed = () => played++, onClosed = () => closed++;
        MpEvents.OnCompletedAction onCompleted = () => completed++;
        MpEvents.OnPlayed += onPlayed;
        MpEvents.OnCompleted += onCompleted;
        MpEvents.OnClosed += onClosed;
        try
        {
            Choose(Exp.Video360);
            Assert.StartsWith("Downloaded: ", Progress("video360teather 1"));
            // Marks the log position so that only fades after the download are counted.
            int from = Player.Output.Length;
            Assert.Single(Run.Asked("GET", "/videos/" + Video));
            Assert.True(File.Exists(Data.writePath + Video));
            // Here the date is written with Data.dateFormat, while the stored-file path writes it
            // with the default ToString.
            Assert.Equal(DateTime.Today.ToUniversalTime().ToString(Data.dateFormat), PlayerPrefs.GetString(Video));
            MediaPlayer mp = Run.Find<MediaPlayer>();
            Assert.Equal(Data.writePath + Video, mp.m_VideoPath);
            Assert.True(Run.Until(() => played == 1, 5));
            Assert.Equal(0, completed);
            // the scene's own fade in and the one at the first frame each log twice (image and text)
            Assert.True(Run.Until(() => Player.Output.Skip(from).Count(l => l.Contains("Fade completado")) == 4, 5));
            Assert.True(Run.Until(() => completed == 1, 5));
            bool vr = GvrViewer.Instance.VRModeEnabled;
            Run.Find<TeatherController>().ToggleVideoMode();
            Assert.NotEqual(vr, GvrViewer.Instance.VRModeEnabled);
            mp.Stop();
            // Stop raises the closed event once, and playback has played and completed exactly
            // once.
            Assert.Equal((1, 1, 1), (played, completed, closed));
        }
        finally
        {
            MpEvents.OnPlayed -= onPlayed;
            MpEvents.OnCompleted -= onCompleted;
            MpEvents.OnClosed -= onClosed;
        }
    }

    [Fact]
    public void StoredVideoOpensAtOnceAndCancelGoesToTheLastScene()
    {
        Run.Menu();
        // Loading VideoLoading directly skips the menu choice, so the active video is set here.
        Data.activeVideo360 = Run.Find<AugmentToExperience>(1, a => a.expType == Exp.Video360).s360Video;
        File.Copy(Path.Combine(App.contentFolder, "videos", Video), Data.writePath + Video);
        // The 1 s limit together with the zero GET count shows that the stored video opens without
        // downloading.
        Assert.True(Goes("video360teather 1", () => Run.Load("VideoLoading"), 1));
        Assert.Empty(Run.Asked("GET", "/videos/" + Video));
        Assert.Equal(DateTime.Today.ToUniversalTime().ToString(), PlayerPrefs.GetString(Video));

        File.Delete(Data.writePath + Video);
        Data.lastScene = "VersionChecker";
        int teathers = Count("Scene loaded: video360teather 1");
        Run.Load("VideoLoading");
        Assert.True(Goes("VersionChecker", Run.Find<VideoDownloader>().CancelDownload));
        // The extra 0.3 s lets any late theatre load show up before the count is compared.
        Player.Play(0.3f);
        Assert.Equal(teathers, Count("Scene loaded: video360teather 1"));
    }
}
