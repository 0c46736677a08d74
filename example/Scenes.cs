// The app's scenes, in build order, each built as the engine would load it: its objects and the
// inspector values the scripts read. Prefabs are objects under an inactive holder.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Build order: a scene's index here is its build index, and ModelLoading reads ModelPlacing's
    /// index from this list.
    /// </summary>
    static readonly string[] order =
    {
        "Splash", "Welcome", "VersionChecker", "MainMenu2", "PhotoLoading", "360PhotoTeather", "VideoLoading",
        "video360teather 1", "ArScene_01", "ArMode", "ModelLoading", "ModelPlacing", "ImageRecognition", "ArScene_03",
        "01_Video360Scene",
    };

    public static void Register()
    {
        // Paired by position with order, 15 each. ImageRecognition and 01_Video360Scene get only
        // Basics, and ArScene_03 also an empty CraftARSDK object. A missing builder would throw in
        // the loop below.
        Action[] builders =
        {
            Splash, Welcome, VersionChecker, MainMenu2, PhotoLoading, PhotoTeather, VideoLoading, VideoTeather,
            ArScene, ArMode, ModelLoading, ModelPlacing, () => Basics(true), () => { Basics(true); Go("CraftARSDK"); },
            () => Basics(true),
        };
        // Registers each name with its builder.
        for (int i = 0; i < order.Length; i++) SceneManager.AddScene(order[i], builders[i]);
    }

    static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the object's local position and rotation rather than its
        // world ones.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent = null, float width = 100, float height = 100)
    {
        // Created with a RectTransform so the size can be set; the default size is 100 by 100.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// The cast only holds for objects made by Ui; an object made by Go has a plain Transform and
    /// throws InvalidCastException.
    /// </summary>
    static RectTransform Rect(GameObject go) { return (RectTransform)go.transform; }

    /// <summary>
    /// A UI child at the default 100 by 100 with one component added.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component { return Ui(name, parent).AddComponent<T>(); }

    /// <summary>Main camera with the audio listener, a canvas and an event system; the canvas is returned.</summary>
    static Transform Basics(bool gaze, Transform cameraParent = null)
    {
        // The camera goes under cameraParent when given (the ARCamera rig in ArScene), otherwise
        // at the root.
        GameObject camera = Go("Main Camera", cameraParent);
        // The MainCamera tag is what lets Camera.main find this camera in the scene builders.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        GameObject events = Go("EventSystem");
        // Gaze input is enabled in every scene except 360PhotoTeather, which passes false.
        events.AddComponent<GazeInputModule>().enabled = gaze;
        events.AddComponent<EventSystemController>();
        // The canvas is a root object of 1080 by 1920.
        GameObject canvas = Ui("Canvas", null, 1080, 1920);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    /// <summary>A Fade on the object, over a black sprite (tagged FadeSprite) with its animator and text.</summary>
    static Fade Fader(GameObject on, Transform canvas)
    {
        // Each call adds a new FadePanel to the canvas, so a scene with two faders has two panels.
        GameObject panel = Ui("FadePanel", canvas, 1080, 1920);
        Fade fade = on.AddComponent<Fade>();
        fade.anim = panel.AddComponent<Animator>();
        GameObject sprite = Ui("FadeSprite", panel.transform, 1080, 1920);
        sprite.tag = "FadeSprite";
        fade.fImage = sprite.AddComponent<Image>();
        Ui<Text>("FadeText", sprite.transform);
        return fade;
    }

    /// <summary>
    /// Built for Splash: portrait mode, a fade, and the splash controller.
    /// </summary>
    static void Splash()
    {
        Transform canvas = Basics(true);
        GameObject splash = Go("Splash");
        splash.AddComponent<ForceScreenMode>().orientation = ScreenOrientation.Portrait;
        Fader(splash, canvas);
        SplashScreenController controller = splash.AddComponent<SplashScreenController>();
        controller.waitTime = 1;
        // Leads on to Welcome, the next scene in order.
        controller.mainMenuScene = "Welcome";
        // The offline JSON has {server} replaced by App.url when the scene is built.
        controller.jsonString = App.Content("offline.json");
        controller.ipNum = "127.0.0.1";
        // The same data endpoint that PhotoLoading uses.
        controller.url = App.url + "/api/v0/data";
    }

    static void Welcome()
    {
        Transform canvas = Basics(true);
        GameObject welcome = Ui("Welcome", canvas);
        welcome.AddComponent<Animator>();
        welcome.AddComponent<WelcomeEvent>();
        // This scene's Fade sits on its own Fader object rather than on the welcome object.
        Fader(Go("Fader"), canvas);

        GameObject panel = Ui("CountryPanel", canvas, 900, 1200);
        ScrollRect scroll = Ui("CountryScroll", panel.transform, 900, 1100).AddComponent<ScrollRect>();
        // Content starts 0 high; the layout group and size fitter size it to its rows.
        GameObject content = Ui("Content", scroll.transform, 900, 0);
        content.AddComponent<VerticalLayoutGroup>();
        content.AddComponent<ContentSizeFitter>();
        scroll.content = Rect(content);
        CountryManager manager = Go("CountryManager", panel.transform).AddComponent<CountryManager>();
        manager.countryScroll = scroll;
        manager.rectToResize = Rect(panel);
        manager.anim = panel.AddComponent<Animator>();
        GameObject showAll = Ui("ShowAll", panel.transform, 900, 100);
        showAll.AddComponent<CanvasGroup>();
        manager.btnShowAll = showAll.AddComponent<Button>();
        manager.btnClose = Ui<Button>("Close", panel.transform);

        // Single-language countries pass one language. Switzerland and Belgium pass NONE followed
        // by their languages.
        Row(manager, DataController.Country.Germany, DataController.Language.German);
        Row(manager, DataController.Country.Austria, DataController.Language.German);
        Row(manager, DataController.Country.Spain, DataController.Language.Spanish);
        Row(manager, DataController.Country.France, DataController.Language.French);
        Row(manager, DataController.Country.UnitedKingdom, DataController.Language.English);
        Row(manager, DataController.Country.Italy, DataController.Language.Italian);
        Row(manager, DataController.Country.Switzerland, DataController.Language.NONE,
            DataController.Language.German, DataController.Language.French, DataController.Language.Italian);
        Row(manager, DataController.Country.Belgium, DataController.Language.NONE,
            DataController.Language.Dutch, DataController.Language.French);
    }

    /// <summary>A country row; with languages, a multi-language row with a child per language.</summary>
    static void Row(CountryManager manager, DataController.Country country, DataController.Language language, params DataController.Language[] languages)
    {
        // Each row is named after its country and added under the scroll content at 81 high.
        GameObject row = Ui(country.ToString(), manager.countryScroll.content, 900, 81);
        Country item = row.AddComponent<Country>();
        item._countryOptions = new Country.CountryOptions { country = country, language = language };
        item.title = Ui<Text>("Title", row.transform);
        item.title.text = country.ToString();
        GameObject button = Ui("Button", row.transform, 900, 81);
        button.AddComponent<Image>();
        item.countryButton = button.AddComponent<Button>();
        // A row is multi-language only when extra languages are passed; single-language rows stop
        // after being listed.
        item.isMultilanguage = languages.Length > 0;
        manager.countryList.Add(item);
        if (!item.isMultilanguage) return;
        item.arrowImg = Ui<Image>("Arrow", row.transform);
        item.headerSeparator = Ui("HeaderSeparator", row.transform).transform;
        item.lastElmentSeparator = Ui("LastSeparator", row.transform).transform;
        // The last separator starts hidden.
        item.lastElmentSeparator.gameObject.SetActive(false);
        // The list height is 81 per language: 243 for Switzerland and 162 for Belgium. It starts
        // transparent.
        GameObject list = Ui("Languages", row.transform, 900, 81 * languages.Length);
        list.AddComponent<CanvasGroup>().alpha = 0;
        foreach (DataController.Language each in languages)
        {
            GameObject child = Ui(each.ToString(), list.transform, 900, 81);
            CountryLanguage choice = child.AddComponent<CountryLanguage>();
            choice.language = each;
            choice.parentCountry = item;
            Ui<Button>("Button", child.transform);
        }
    }

    /// <summary>
    /// Built for VersionChecker: a fade and a SceneLoader on one object.
    /// </summary>
    static void VersionChecker()
    {
        Transform canvas = Basics(true);
        GameObject checker = Go("VersionChecker");
        Fader(checker, canvas);
        checker.AddComponent<SceneLoader>();
    }
}
