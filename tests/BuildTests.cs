/*
 * Checks small pieces of app start-up: parsing the app version, judging a store link for the
 * device, pairing web links with button names, deleting expired cached files, and the stub
 * device's answers to permission requests. Each test builds its objects directly, starting
 * VersionChecker first where the code reads the shared DataController or PlayerPrefs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void AppVersionTakesExactlyThreeNumbers()
    {
        // Three dot-separated numbers fill product, update and build. Two parts, or a part that is
        // not a number, leave all three at 0.
        var version = new AppVersion("1.2.3");
        Assert.Equal((1, 2, 3), (version.productId, version.updateId, version.buildId));
        foreach (string wrong in new[] { "1.2", "1.x.3" })
        {
            var refused = new AppVersion(wrong);
            Assert.Equal((0, 0, 0), (refused.productId, refused.updateId, refused.buildId));
        }
    }

    [Fact]
    public void StoreLinkMustSuitThisDevice()
    {
        Run.Start("VersionChecker");
        // The shared DataController holds android as the device type, so each link is judged
        // against an Android device.
        Singleton<DataController>.Instance.deviceType = "android";
        bool? Check(bool update, string link, string device)
        {
            return new Version { update_version = update, link_to_store = link, device_type = device }.CheckIfCorrectLink();
        }
        // A market link on Android passes, while an iOS entry or a web link fails. With no update,
        // or an empty link, the answer is null: neither right nor wrong.
        Assert.True(Check(true, "market://details?id=app", "android"));
        Assert.False(Check(true, "itms-apps://app", "ios"));
        Assert.False(Check(true, "https://store.example/app", "android"));
        Assert.Null(Check(false, "market://details?id=app", "android"));
        Assert.Null(Check(true, string.Empty, "android"));
    }

    [Fact]
    public void LinkExperiencePairsUrlAndButtonName()
    {
        // Content alternates URL then button name, so three entries give two links, the second
        // with an empty name.
        var links = new SerializedLinkToWeb(new ExpList { content = new[] { "https://a.example", "A", "https://b.example" } });
        Assert.Equal(2, links.linkList.Count);
        Assert.Equal(("https://a.example", "A"), (links.linkList[0].linkToUrl, links.linkList[0].buttonName));
        Assert.Equal(("https://b.example", string.Empty), (links.linkList[1].linkToUrl, links.linkList[1].buttonName));
    }

    [Fact]
    public void ExpiredCachedFilesAreDeleted()
    {
        Run.Start("VersionChecker");
        DataController data = Singleton<DataController>.Instance;
        data.writePath = Application.persistentDataPath + "/";
        // With a 7-day limit, old.unity3d dated 8 days back is deleted together with its pref key.
        // fresh.unity3d at 2 days, unknown.unity3d with no date, and old.meta despite its old date
        // all stay.
        data.daysToDie = 7;
        foreach (string name in new[] { "old.unity3d", "fresh.unity3d", "unknown.unity3d", "old.meta" }) File.WriteAllText(data.writePath + name, name);
        PlayerPrefs.SetString("old.unity3d", System.DateTime.Today.AddDays(-8).ToString());
        PlayerPrefs.SetString("old.meta", System.DateTime.Today.AddDays(-8).ToString());
        PlayerPrefs.SetString("fresh.unity3d", System.DateTime.Today.AddDays(-2).ToString());

        new AssetManager().CheckForAssets();

        Assert.False(File.Exists(data.writePath + "old.unity3d"));
        Assert.False(PlayerPrefs.HasKey("old.unity3d"));
        Assert.True(File.Exists(data.writePath + "fresh.unity3d"));
        Assert.True(File.Exists(data.writePath + "unknown.unity3d"));
        Assert.True(File.Exists(data.writePath + "old.meta"));
    }

    [Fact]
    public void PermissionRequestWaitsForTheDevice()
    {
        Run.Start("VersionChecker");
        // With no answer set, the stub device grants the permission; an entry in deviceAnswers
        // makes it deny.
        Assert.Equal(AndroidRuntimePermissions.Permission.Granted, AndroidRuntimePermissions.RequestPermission("android.permission.CAMERA"));
        AndroidRuntimePermissions.deviceAnswers["android.permission.CAMERA"] = AndroidRuntimePermissions.Permission.Denied;
        Assert.Equal(AndroidRuntimePermissions.Permission.Denied, AndroidRuntimePermissions.RequestPermission("android.permission.CAMERA"));
    }
}
