// The host's part: starts the content server stand-in, points the app's settings at it, registers
// the scenes and loads the first, as the engine does when the app starts.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class App
{
    public static ContentServer server;

    public static string contentFolder { get { return Path.Combine(AppContext.BaseDirectory, "content"); } }

    /// <summary>The server's base URL; with no server, a host of this machine that nothing answers.</summary>
    public static string url { get { return server != null ? server.url : "http://localhost"; } }

    /// <summary>
    /// Starts the app on a device whose data lives in dataFolder (a new one when null). Offline, no
    /// server runs and the device has no network.
    /// </summary>
    public static void Start(string scene = "Splash", bool offline = false, string dataFolder = null)
    {
        Player.Reset(dataFolder);
        if (server != null) server.Dispose();
        server = offline ? null : new ContentServer(contentFolder);
        if (offline) Application.internetReachability = NetworkReachability.NotReachable;
        AndroidRuntimePermissions.deviceAnswers.Clear();
        Vuforia.VuforiaRuntime.Instance = new Vuforia.VuforiaRuntime();

        string streamingAssets = Path.Combine(Application.dataPath, "StreamingAssets");
        Directory.CreateDirectory(streamingAssets);
        File.Copy(Path.Combine(contentFolder, "files", "model.unity3d"), Path.Combine(streamingAssets, "model.unity3d"), true);

        Scenes.Register();
        DataController data = Singleton<DataController>.Instance;
        data.urlStatsOnline = url + "/api/v0/dataHotspots";
        data.urlStatsOffline = url + "/api/v0/dataHotspotsOffline";
        SceneManager.LoadScene(scene);
        Player.Frame();
    }

    /// <summary>A content file with {server} pointed at the server.</summary>
    public static string Content(string name)
    {
        return File.ReadAllText(Path.Combine(contentFolder, name)).Replace("{server}", url);
    }
}
