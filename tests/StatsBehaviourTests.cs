/*
 * Tests how hotspot visits become stats: each visit is posted to the online endpoint, and failed
 * or unreachable visits are appended to a JSON queue in PlayerPrefs. That queue is later flushed
 * as one POST to the offline endpoint, either from StatsHandler or on a later start that reaches
 * the server. The same file also checks the fade, orientation, decoration, on-screen log and
 * permission-callback components, each by starting a scene and driving frames through Player.
 * PlayerPrefs and Screen are static state, and the restart tests pass the same folder to Run.Start
 * so a queue written by one start is read by the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using AndroidRuntimePermissionsNamespace;
using DebugStuff;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatsBehaviourTests
{
    /// <summary>
    /// Online receives one visit as separate form fields; Offline receives the whole queue as a
    /// single "data" field holding the same JSON that is stored under "PendingStats".
    /// </summary>
    const string Online = "/api/v0/dataHotspots", Offline = "/api/v0/dataHotspotsOffline";

    /// <summary>
    /// A missing key gives an empty string from PlayerPrefs.GetString, which is read as an empty
    /// queue; otherwise the hotspot ids are returned in stored order.
    /// </summary>
    static int[] Queue()
    {
        string json = PlayerPrefs.GetString("PendingStats");
        return json == string.Empty ? new int[0] : Sent(json);
    }

    /// <summary>
    /// Both the stored queue and the offline form field use the OfflineExperience shape, so they
    /// can be compared as arrays of hotspot ids.
    /// </summary>
    static int[] Sent(string json) { return JsonUtility.FromJson<OfflineExperience>(json).offlineStatsList.Select(s => s.id_hotspot).ToArray(); }

    /// <summary>
    /// Either key counts as pending; the tests wait for both keys to be deleted as the sign that a
    /// send was acknowledged.
    /// </summary>
    static bool Pending() { return PlayerPrefs.HasKey("HasPendingStats") || PlayerPrefs.HasKey("PendingStats"); }

    /// <summary>A visit to hotspot id, sent through the scene's StatsHandler.</summary>
    static void Visit(int id) { Run.Find<StatsHandler>().SendOnlineStats("Spot" + id, id, 1); }

    /// <summary>
    /// Polls until the stored ids equal the given ids exactly, order included, giving up after 10.
    /// </summary>
    static void Queued(params int[] ids) { Assert.True(Run.Until(() => Queue().SequenceEqual(ids), 10)); }

    [Fact]
    public void VisitIsPostedAndAckClearsThePendingKeys()
    {
        // MainMenu2 starts with the HasPendingStats flag already set, which the first assert
        // checks.
        Run.Start("MainMenu2");
        Assert.True(PlayerPrefs.HasKey("HasPendingStats"));
        DataController data = Singleton<DataController>.Instance;
        data.selectedCountry = DataController.Country.Spain;
        data.desiredLanguage = DataController.Language.Spanish;
        // Arguments are name, hotspot id, experience id: the form below shows 3 as id_hotspot and
        // 7 as id_experience. Country and language are set first because they are sent as form
        // fields.
        Run.Find<StatsHandler>().SendOnlineStats("Harbour", 3, 7);
        // A successful post clears both pending keys.
        Assert.True(Run.Until(() => !Pending()));
        Dictionary<string, string> form = Run.Asked("POST", Online).Single().form;
        Assert.Equal(("7", "3", "Harbour", "android", "Spanish", "Spain", "true"),
            (form["id_experience"], form["id_hotspot"], form["nombre_hotspot"], form["platform"], form["language"], form["country"], form["save_stats"]));
        // date_access is written with the controller's dateFormat, and the test accepts any time
        // within two minutes of now.
        DateTime date = DateTime.ParseExact(form["date_access"], data.dateFormat, CultureInfo.InvariantCulture);
        Assert.True(Math.Abs((DateTime.Now - date).TotalMinutes) < 2);

        // With no reachability the visit is not posted and goes straight into the queue.
        Application.internetReachability = NetworkReachability.NotReachable;
        Visit(5);
        Queued(5);
        // Once reachable again, visit 6 leads to a flush whose single offline POST holds only id
        // 5, so visit 6 does not become part of that batch.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Visit(6);
        Assert.True(Run.Until(() => !Pending()));
        Assert.Equal(new[] { 5 }, Sent(Run.Asked("POST", Offline).Single().form["data"]));
    }

    [Fact]
    public void BadAnswersQueueEachVisitAndTheQueueIsSentFromMemory()
    {
        Run.Start("MainMenu2");
        int id = 0;
        // Three failing answers: an empty body, a body that is not JSON, and ack 0 with status
        // 401. Each failed visit is appended, so after the third the queue is 1, 2, 3 and the flag
        // stays 1.
        foreach (string answer in new[] { "", "not json", "{\"result\":{\"ack\":0,\"status_code\":401,\"error_message\":\"refused\"}}" })
        {
            App.server.answers[Online] = answer;
            Visit(++id);
            Queued(Enumerable.Range(1, id).ToArray());
            Assert.Equal(1, PlayerPrefs.GetInt("HasPendingStats"));
        }
        App.server.answers.Remove(Online);
        // A refused flush prints the status code and leaves both the queue and the flag as they
        // were.
        App.server.answers[Offline] = "{\"result\":{\"ack\":0,\"status_code\":409}}";
        StatsHandler stats = Run.Find<StatsHandler>();
        stats.SendOfflineStats();
        Assert.True(Run.Until(() => Run.Printed("Error: 409.")));
        Queued(1, 2, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("HasPendingStats"));
        App.server.answers.Remove(Offline);
        stats.SendOfflineStats();
        Assert.True(Run.Until(() => !Pending()));
        // Index 1 is the second offline request, the one after the refused attempt; it carries all
        // three ids in order.
        Assert.Equal(new[] { 1, 2, 3 }, Sent(Run.Asked("POST", Offline)[1].form["data"]));
        // After a successful flush the queue starts empty, so the next failed visit leaves only id
        // 4.
        App.server.answers[Online] = "";
        Visit(4);
        Queued(4);
    }

    [Fact]
    public void QueueWaitsForAStartThatReachesTheServer()
    {
        // One folder is shared by all three starts so the queue survives each restart.
        string folder = Run.NewFolder();
        Run.Start("MainMenu2", folder: folder);
        // With the server disposed, both visits fail and are queued in order.
        App.server.Dispose();
        Visit(1);
        Queued(1);
        Visit(2);
        Queued(1, 2);

        Run.Start("MainMenu2", offline: true, folder: folder);
        Assert.True(Run.Until(() => Run.Printed("127.0.0.1: Failed"), 15));
        Visit(3);
        Queued(1, 2, 3);

        // A start that reaches the server prints a successful ping and sends the whole queue in
        // one offline POST.
        Run.Start("MainMenu2", folder: folder);
        Assert.True(Run.Until(() => !Pending(), 15));
        Assert.True(Run.Printed("127.0.0.1: Success"));
        Assert.Equal(new[] { 1, 2, 3 }, Sent(Run.Asked("POST", Offline).Single().form["data"]));
    }

    [Fact]
    public void AResentVisitIsNotQueuedAgainWhenALaterOneFails()
    {
        string folder = Run.NewFolder();
        Run.Start("MainMenu2", offline: true, folder: folder);
        Visit(21);
        Queued(21);
        // The restart flushes id 21 and clears both keys. When 22 fails later, the next start's
        // offline POST holds only 22, so the ids already flushed were removed from the stored
        // queue.
        Run.Start("MainMenu2", folder: folder);
        Assert.True(Run.Until(() => !Pending(), 15));
        Application.internetReachability = NetworkReachability.NotReachable;
        Visit(22);
        Queued(22);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Run.Start("MainMenu2", folder: folder);
        Assert.True(Run.Until(() => !Pending(), 15));
        Assert.Equal(new[] { 22 }, Sent(Run.Asked("POST", Offline).Single().form["data"]));
    }

    [Fact]
    public void StatsSenderResendsTheStoredQueueWithoutPinging()
    {
        string folder = Run.NewFolder();
        Run.Start("MainMenu2", offline: true, folder: folder);
        Visit(4);
        Queued(4);
        // The 360PhotoTeather scene sends the stored queue on start, and no PingHelper output is
        // printed on the way.
        Run.Start("360PhotoTeather", folder: folder);
        Assert.True(Run.Until(() => !Pending()));
        Assert.Equal(new[] { 4 }, Sent(Run.Asked("POST", Offline).Single().form["data"]));
        Assert.False(Run.Printed("PingHelper"));
    }

    [Fact]
    public void SceneFadesInAndFadesOutOnRequest()
    {
        Run.Start("VersionChecker");
        Fade fade = Run.Find<Fade>();
        // The fade starts with a black image and white text. The text reaches alpha 0 while the
        // image is still partly opaque, and only then does the image become clear.
        Assert.Equal((Color.black, Color.white), (fade.fImage.color, fade.optionalText.color));
        Assert.True(Run.Until(() => fade.optionalText.color.a == 0, 5));
        Assert.True(fade.fImage.color.a > 0);
        Assert.True(Run.Until(() => fade.fImage.color == Color.clear, 5));
        int calls = 0;
        // FadeToColor does not change the colour right away; the callback runs once, after the
        // image has reached black.
        fade.FadeToColor(() => calls++);
        Assert.Equal(Color.clear, fade.fImage.color);
        Assert.True(Run.Until(() => calls == 1, 5));
        Assert.Equal(Color.black, fade.fImage.color);
        // FadeAnimation enables the animator and plays FadeLong for true or FadeShort for false.
        fade.FadeAnimation(true);
        Assert.Equal((true, "FadeLong"), (fade.anim.enabled, fade.anim.playedState));
        fade.FadeAnimation(false);
        Assert.Equal("FadeShort", fade.anim.playedState);
        fade.fImage.color = Color.clear;
        // SetBlackScreen sets black at once, whatever the current colour.
        fade.SetBlackScreen();
        Assert.Equal(Color.black, fade.fImage.color);
    }

    [Fact]
    public void FadeWithoutInspectorValuesFindsTheTaggedSprite()
    {
        Run.Start("VersionChecker");
        Assert.True(Run.Until(() => Run.Find<Fade>().fImage.color == Color.clear, 5));
        // A Fade added with no fields set finds, after one frame, the Image on FadeSprite, the
        // Animator on FadePanel and the sprite's child Text. It then sets the image to black and
        // disables the animator.
        Fade fade = new GameObject("Fader").AddComponent<Fade>();
        Player.Frame();
        Image sprite = Run.Named("FadeSprite").GetComponent<Image>();
        Assert.Same(sprite, fade.fImage);
        Assert.Same(Run.Named("FadePanel").GetComponent<Animator>(), fade.anim);
        Assert.Same(sprite.GetComponentInChildren<Text>(), fade.optionalText);
        Assert.Equal(Color.black, sprite.color);
        Assert.False(fade.anim.enabled);
    }

    [Fact]
    public void OrientationSettlesThenRotatesWithinItsKind()
    {
        // Starts in landscape with landscape autorotation allowed. MainMenu2 forces Portrait on
        // the first frame, then switches to AutoRotation with only the two portrait autorotations
        // on.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = true;
        Run.Start("MainMenu2");
        Player.Frame();
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(Run.Until(() => Screen.orientation == ScreenOrientation.AutoRotation, 5));
        Assert.Equal((true, true, false, false), (Screen.autorotateToPortrait, Screen.autorotateToPortraitUpsideDown, Screen.autorotateToLandscapeLeft, Screen.autorotateToLandscapeRight));
        // AutoLandscape takes two frames to set LandscapeLeft, then switches to AutoRotation with
        // only the landscape flags on.
        new GameObject("Landscape").AddComponent<ForceOrientation>().orientation = ForceOrientation.Orientation.AutoLandscape;
        Player.Frame();
        Player.Frame();
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.True(Run.Until(() => Screen.orientation == ScreenOrientation.AutoRotation, 5));
        Assert.Equal((false, false, true, true), (Screen.autorotateToPortrait, Screen.autorotateToPortraitUpsideDown, Screen.autorotateToLandscapeLeft, Screen.autorotateToLandscapeRight));

        // The holder stays inactive while the orientation field is set, so the value is applied
        // when the component is enabled. Disabling and re-enabling applies it again.
        GameObject holder = new GameObject("Mode");
        holder.SetActive(false);
        ForceScreenMode mode = holder.AddComponent<ForceScreenMode>();
        mode.orientation = ScreenOrientation.PortraitUpsideDown;
        holder.SetActive(true);
        Assert.Equal(ScreenOrientation.PortraitUpsideDown, Screen.orientation);
        Screen.orientation = ScreenOrientation.Portrait;
        mode.enabled = false;
        mode.enabled = true;
        Assert.Equal(ScreenOrientation.PortraitUpsideDown, Screen.orientation);
        // Screen settings are static, so portrait is restored for the tests that follow.
        Screen.orientation = ScreenOrientation.Portrait;
    }

    [Fact]
    public void FixedOrientationsAreSetAtOnce()
    {
        Run.Start("VersionChecker");
        var modes = new Dictionary<ForceOrientation.Orientation, ScreenOrientation>
        {
            [ForceOrientation.Orientation.PortraitUp] = ScreenOrientation.Portrait,
            [ForceOrientation.Orientation.PortraitDown] = ScreenOrientation.PortraitUpsideDown,
            [ForceOrientation.Orientation.LandscapeLeft] = ScreenOrientation.LandscapeLeft,
            [ForceOrientation.Orientation.LandscapeRight] = ScreenOrientation.LandscapeRight,
            [ForceOrientation.Orientation.AutoRotation] = ScreenOrientation.AutoRotation,
        };
        foreach (var mode in modes)
        {
            // Resetting to Unknown makes each assert show that the new component set the value; it
            // takes two frames.
            Screen.orientation = ScreenOrientation.Unknown;
            new GameObject(mode.Key.ToString()).AddComponent<ForceOrientation>().orientation = mode.Key;
            Player.Frame();
            Player.Frame();
            Assert.Equal(mode.Value, Screen.orientation);
        }
    }

    [Fact]
    public void DecorationsMoveAsTheirRulesSay()
    {
        Run.Start("ImageRecognition");
        Transform cam = Camera.main.transform;
        GameObject panel = new GameObject("Panel");
        // The panel starts at scale 0. The scaler under it grows it to 1 over timeToScale (0.5),
        // so at 0.25 the scale lies strictly between 0 and 1.
        panel.transform.localScale = Vector3.zero;
        AutoScaler scaler = new GameObject("Scaler").AddComponent<AutoScaler>();
        scaler.transform.SetParent(panel.transform);
        scaler.appearCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        scaler.timeToScale = 0.5f;
        Billboard2 board = new GameObject("Board").AddComponent<Billboard2>();
        board.target = new GameObject("Target");
        board.target.transform.position = new Vector3(10, 5, 0);
        // A large damping makes the board face the target within one frame. With the target at
        // (10,5,0) from the origin the yaw is 90 and the pitch stays 0, so the height difference
        // is ignored.
        board.damping = 1000;
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<CopyPlayerRotation>();
        GameObject look = new GameObject("Look");
        look.transform.position = new Vector3(0, 0, 5);
        look.AddComponent<DampedLookAt>();
        Transform spin = new GameObject("Spin").AddComponent<scr_CamRotate>().transform;
        Transform wheel = new GameObject("Wheel").AddComponent<scr_wheels>().transform;
        Player.Frame();

        scaler.StartScale();
        Player.Play(0.25f);
        Assert.InRange(panel.transform.localScale.x, 0.05f, 0.95f);
        Assert.True(Run.Until(() => Run.Printed("Routine ended: ScaleUI of Panel"), 5));
        Assert.Equal((1f, 1f), (panel.transform.localScale.x, panel.transform.localScale.y));

        Assert.Equal(90f, board.transform.eulerAngles.y, 0.01f);
        Assert.Equal(0f, board.transform.eulerAngles.x, 0.01f);

        cam.rotation = Quaternion.Euler(10, 30, 0);
        cam.position = new Vector3(1, 0, 0);
        Player.Frame();
        // The camera yaw of 30 gives a copy yaw of 210, turned half a circle. After the camera
        // turns to (60,90,0) the test still expects 210.
        Assert.Equal(210f, copy.transform.eulerAngles.y, 0.01f);
        // The look object starts at (0,0,5), moves toward the camera by deltaTime along x in one
        // frame, and ends up facing the camera.
        Assert.Equal(Time.deltaTime, look.transform.position.x, 0.001f);
        Assert.True(Vector3.Distance(look.transform.forward, (cam.position - look.transform.position).normalized) < 0.01f);
        cam.rotation = Quaternion.Euler(60, 90, 0);
        Player.Frame();
        Assert.Equal(210f, copy.transform.eulerAngles.y, 0.01f);

        (float y, float z, float start) = (spin.eulerAngles.y, wheel.eulerAngles.z, Time.time);
        Player.Play(1f);
        // Over about one second the spin turns at 5 degrees per second about y and the wheel at 25
        // degrees per second about z.
        Assert.Equal(5 * (Time.time - start), spin.eulerAngles.y - y, 0.05f);
        Assert.Equal(25 * (Time.time - start), wheel.eulerAngles.z - z, 0.1f);
    }

    [Fact]
    public void CopyPlayerRotationFallsBackToAnyCamera()
    {
        Run.Start("ImageRecognition");
        // With no camera tagged main, CopyPlayerRotation prints the Spanish message and uses
        // another camera: a yaw of 45 gives 225.
        Camera.main.tag = "Untagged";
        Transform cam = Run.Find<Camera>().transform;
        cam.rotation = Quaternion.Euler(0, 45, 0);
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<CopyPlayerRotation>();
        Player.Frame();
        Assert.True(Run.Printed("No se encuentra la MainCamera"));
        Assert.Equal(225f, copy.transform.eulerAngles.y, 0.01f);
    }

    /// <summary>
    /// myLog is private and static, so reflection is used to reset and read it.
    /// </summary>
    static FieldInfo Log = typeof(DebugBuild).GetField("myLog", BindingFlags.NonPublic | BindingFlags.Static);

    [Fact]
    public void OnScreenLogShowsNewestFirstAndKeepsTheNewest4000()
    {
        Run.Start("VersionChecker");
        // Clearing it first keeps startup messages out of the checks.
        Log.SetValue(null, string.Empty);
        DebugBuild panel = new GameObject("DebugPanel").AddComponent<DebugBuild>();
        Debug.Log("first");
        Debug.LogWarning("second");
        Player.Frame();
        // The newest entry comes first and each entry ends with a newline.
        Assert.StartsWith("second\nfirst\n", (string)Log.GetValue(null));
        Debug.Log(new string('a', 3000));
        Debug.Log(new string('b', 3000));
        string log = (string)Log.GetValue(null);
        // The cap keeps the newest text: 3000 b's plus a newline make 3001 characters, and 999 a's
        // fill the rest up to 4000.
        Assert.Equal(4000, log.Length);
        Assert.Equal(new string('b', 3000) + "\n" + new string('a', 999), log);
        // A disabled panel adds nothing to the log.
        panel.enabled = false;
        Debug.Log("hidden");
        Assert.Equal(log, (string)Log.GetValue(null));
    }

    [Fact]
    public void PermissionResultFromAnotherThreadRunsOnceOnTheMainThread()
    {
        Run.Start("VersionChecker");
        int mainThread = Environment.CurrentManagedThreadId;
        var calls = new List<(int thread, int frame, AndroidRuntimePermissions.Permission[] states)>();
        string[] asked = { "android.permission.CAMERA", "android.permission.RECORD_AUDIO", "android.permission.STORAGE" };
        // Each call records its thread, its frame and the states it was given.
        var callback = new PermissionCallbackAsync(asked, (p, states) => calls.Add((Environment.CurrentManagedThreadId, Player.frameCount, states)));
        int arrived = Player.frameCount;
        void Device(Action answer)
        {
            Exception error = null;
            // An exception on the device thread is caught there and reported through Assert.Null
            // on the test thread.
            var device = new Thread(() => { try { answer(); } catch (Exception e) { error = e; } });
            device.Start();
            device.Join();
            Assert.Null(error);
        }
        // Two identical results from another thread give no call at once and exactly one call in a
        // later frame on the main thread. For the three permissions asked, "12" is expected as
        // Granted, ShouldAsk, Denied.
        Device(() => { callback.OnPermissionResult("12"); callback.OnPermissionResult("12"); });
        Assert.Empty(calls);
        Player.Play(0.2f);
        Assert.Single(calls);
        Assert.Equal(mainThread, calls[0].thread);
        Assert.True(calls[0].frame > arrived);
        Assert.Equal(new[] { AndroidRuntimePermissions.Permission.Granted, AndroidRuntimePermissions.Permission.ShouldAsk, AndroidRuntimePermissions.Permission.Denied }, calls[0].states);

        // After the MainThreadDispatcher object is destroyed, a new result still arrives on the
        // main thread, and an object with that name exists again.
        UnityEngine.Object.Destroy(Run.Named("MainThreadDispatcher"));
        Player.Frame();
        var again = new PermissionCallbackAsync(asked, (p, states) => calls.Add((Environment.CurrentManagedThreadId, Player.frameCount, states)));
        Device(() => again.OnPermissionResult("0"));
        Assert.True(Run.Until(() => calls.Count == 2, 5));
        Assert.Equal(mainThread, calls[1].thread);
        Assert.True(Run.Named("MainThreadDispatcher"));
    }
}
