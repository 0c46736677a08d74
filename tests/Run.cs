using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the app through the example player and plays it as a user would.</summary>
static class Run
{
    /// <summary>Starts the app at a scene on a device whose data is in folder (a new one when null).</summary>
    public static void Start(string scene = "Splash", bool offline = false, string folder = null)
    {
        Player.echo = false;
        App.Start(scene, offline, folder);
    }

    public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N")); }

    /// <summary>The splash syncs with the server, then the main menu opens.</summary>
    public static void Menu(string folder = null)
    {
        Start("Splash", false, folder);
        Assert.True(Until(() => Printed("Scene loaded: Welcome"), 15));
        Load("MainMenu2");
    }

    public static void Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Player.Frame();
    }

    /// <summary>The n-th (from 1) component of T on an active object, in hierarchy order.</summary>
    public static T Find<T>(int n = 1) { return UnityEngine.Object.FindObjectsOfType<Component>().OfType<T>().ElementAt(n - 1); }

    public static GameObject Named(string name) { return Find<Transform>(1, t => t.name == name).gameObject; }

    public static T Find<T>(int n, Func<T, bool> where) { return UnityEngine.Object.FindObjectsOfType<Component>().OfType<T>().Where(where).ElementAt(n - 1); }

    public static bool Until(Func<bool> condition, float seconds = 10) { return Player.PlayUntil(condition, seconds); }

    public static bool Printed(string text) { return Player.Output.Any(l => l.Contains(text)); }

    /// <summary>The server's requests of that method at that path, in order.</summary>
    public static ContentServer.Request[] Asked(string method, string path)
    {
        lock (App.server.requests) return App.server.requests.Where(r => r.method == method && r.path == path).ToArray();
    }

    public static bool Loaded(string scene) { return Until(() => Printed("Scene loaded: " + scene)); }
}
