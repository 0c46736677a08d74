/*
 * Tests the splash start: a normal start that syncs with the test server and opens the Welcome
 * scene, an offline start that falls back to saved data, and a refused server answer that also
 * falls back. Each test starts the app with Run.Start, waits for Welcome, then inspects the
 * DataController singleton or the requests and log lines the test server recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashSyncsWithTheServerAndOpensTheMenu()
    {
        Run.Start();
        Assert.True(Run.Loaded("Welcome"));
        DataController data = Singleton<DataController>.Instance;
        Assert.True(data.isConnected);
        // The expected counts are per list: two photo, one 360 video, two video strings and one 3D
        // object experience.
        Assert.Equal((2, 1, 2, 1), (data.photoExpList.Count, data.video360ExpList.Count, data.strVideoList.Count, data.obj3DExpList.Count));
        Assert.Equal("Harbour", data.photoExpList[0].mediaName);
        Assert.All(data.expList, e => Assert.True(e.img.width > 8));
        Assert.Equal(16, data.config.augmentImg.width);
        // Requests are joined as "METHOD path" so their order can be checked; the data POST must
        // come first.
        string[] asked = App.server.requests.Select(r => r.method + " " + r.path).ToArray();
        Assert.Equal("POST /api/v0/data", asked[0]);
        Assert.Contains("GET /images/photo.png", asked);
        Assert.Contains("GET /images/augment.png", asked);
    }

    [Fact]
    public void SplashWithoutNetworkUsesTheSavedData()
    {
        Run.Start(offline: true);
        Assert.True(Run.Until(() => Run.Printed("Scene loaded: Welcome"), 30));
        Assert.True(Run.Printed("Sin conexion."));
        DataController data = Singleton<DataController>.Instance;
        Assert.False(data.isConnected);
        Assert.Equal("The harbour in 360 (saved)", data.expList[0].title);
    }

    [Fact]
    public void RefusedAnswerFallsBackToTheSavedData()
    {
        Run.Start();
        // An ack of 0 with status 401 makes the splash print the code and message and keep the two
        // saved experiences.
        App.server.answers["/api/v0/data"] = "{\"result\":{\"ack\":0,\"status_code\":401,\"error_message\":\"refused\"}}";
        Assert.True(Run.Loaded("Welcome"));
        Assert.True(Run.Printed("Error: 401. refused"));
        Assert.Equal(2, Singleton<DataController>.Instance.expList.Count);
    }
}
