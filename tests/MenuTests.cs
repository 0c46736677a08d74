/*
 * Covers the menu side of the app from first start to the AR scenes: the terms box, the country
 * and language picker, the main and extended menus, the experience list and carousel, the
 * statistics toggle, the tutorial, and the scene loaders with their permission checks. Tests that
 * need a second start pass the same folder from Run.NewFolder to both starts, so stored prefs
 * carry over. Starts that depend on the system language run inside WithLang, and most checks read
 * the log through Reach, Count or Run.Printed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using Lang = DataController.Language;

public class MenuTests
{
    /// <summary>
    /// Passes only if the scene's load message shows up within Run.Until's limit of 30.
    /// </summary>
    static void Reach(string scene) { Assert.True(Run.Until(() => Run.Printed("Scene loaded: " + scene), 30)); }

    /// <summary>
    /// Counts log lines containing the text, so repeated loads of one scene can be told apart.
    /// </summary>
    static int Count(string text) { return Player.Output.Count(l => l.Contains(text)); }

    static DataController Data { get { return Singleton<DataController>.Instance; } }

    /// <summary>Runs the body on a device whose system language is that of the LANG value.</summary>
    static void WithLang(string lang, Action body)
    {
        // The old value is put back even if the body throws. If LANG was unset, old is null, and
        // setting null removes the variable again.
        string old = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", lang);
        try { body(); } finally { Environment.SetEnvironmentVariable("LANG", old); }
    }

    /// <summary>
    /// Names of the country rows that are currently active, in list order.
    /// </summary>
    static string[] Shown(CountryManager manager) { return manager.countryList.Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray(); }

    [Fact]
    public void TermsBoxThenAcceptanceOpensTheVersionChecker()
    {
        string folder = Run.NewFolder();
        Run.Start(folder: folder);
        Reach("Welcome");
        WelcomeEvent welcome = Run.Find<WelcomeEvent>();
        // On a fresh folder the terms box animates and nothing is accepted yet; accepting stores 1
        // and moves on to VersionChecker.
        welcome.AppearTermsBox();
        Assert.Equal("appearTermsToast", welcome.GetComponent<Animator>().playedState);
        Assert.Equal(0, PlayerPrefs.GetInt("TermsAccepted"));
        welcome.LoadMenuScene();
        Assert.Equal(1, PlayerPrefs.GetInt("TermsAccepted"));
        Reach("VersionChecker");

        // Same folder, so TermsAccepted is already 1: the box no longer plays, and the app reaches
        // VersionChecker by itself.
        Run.Start("Welcome", folder: folder);
        welcome = Run.Find<WelcomeEvent>();
        welcome.AppearTermsBox();
        Assert.Null(welcome.GetComponent<Animator>().playedState);
        Reach("VersionChecker");

        Run.Start("Welcome", folder: folder);
        // Exit quits through Application.Quit, which the host records.
        Run.Find<WelcomeEvent>().ExitApp();
        Assert.True(Player.quit && Run.Printed("Application.Quit"));
    }

    [Fact]
    public void CountryPickerKeepsTheSystemLanguageRowsAndStoresTheChoice()
    {
        WithLang("de_DE.UTF-8", () =>
        {
            Run.Start();
            Reach("Welcome");
            CountryManager manager = Run.Find<CountryManager>();
            // A German system language leaves only the Germany, Austria and Switzerland rows, and
            // the close button stays hidden until a choice is made.
            Assert.Equal(new[] { "Germany", "Austria", "Switzerland" }, Shown(manager));
            Assert.False(manager.btnClose.gameObject.activeSelf);
            // Choosing a row stores both country and language, in prefs and in DataController.
            Run.Find<Country>(1, c => c.name == "Germany").SelectThis();
            Assert.Equal(("Germany", "German"), (PlayerPrefs.GetString("SelectedCountry"), PlayerPrefs.GetString("SelectedLanguage")));
            Assert.Equal((DataController.Country.Germany, Lang.German), (Data.selectedCountry, Data.desiredLanguage));
            Assert.True(manager.btnClose.gameObject.activeSelf);
        });
    }

    [Fact]
    public void MultiLanguageRowStoresTheLanguagePickedAndTheNextStartRestoresIt()
    {
        string folder = Run.NewFolder();
        WithLang("ja_JP.UTF-8", () =>
        {
            // Only this start runs under Japanese; the restart at the end uses the host's own
            // LANG.
            Run.Start(folder: folder);
            Reach("Welcome");
        });
        CountryManager manager = Run.Find<CountryManager>();
        Assert.Equal(8, Shown(manager).Length);
        Country swiss = Run.Find<Country>(1, c => c.name == "Switzerland");
        RectTransform row = (RectTransform)swiss.transform;
        // Selecting Switzerland opens its language choice. Once the manager accepts clicks again,
        // the row has grown to between 324 and 405 in height, that is 81 plus three or four times
        // 81.
        swiss.SelectThis();
        Assert.True(Run.Until(() => manager.canClick, 5));
        Assert.InRange(row.sizeDelta.y, 81 + 3 * 81, 81 + 4 * 81);
        // While the language is being applied the stored country reads NONE. It then becomes
        // Switzerland with French, and the row shrinks back to at most 81 with its language group
        // no longer catching taps.
        Run.Find<CountryLanguage>(1, l => l.parentCountry == swiss && l.language == Lang.French).SetLanguage();
        Assert.Equal("NONE", PlayerPrefs.GetString("SelectedCountry"));
        Assert.True(Run.Until(() => PlayerPrefs.GetString("SelectedCountry") == "Switzerland" && manager.canClick, 5));
        Assert.Equal("French", PlayerPrefs.GetString("SelectedLanguage"));
        Assert.Equal((DataController.Country.Switzerland, Lang.French), (Data.selectedCountry, Data.desiredLanguage));
        Assert.True(row.sizeDelta.y <= 81);
        Assert.False(swiss.GetComponentInChildren<CanvasGroup>().blocksRaycasts);

        // After Germany is chosen, ShowAll brings back all 8 rows and moves the chosen country to
        // the top of the scroll content.
        Run.Find<Country>(1, c => c.name == "Germany").SelectThis();
        manager.ShowAll();
        Assert.Equal(8, Shown(manager).Length);
        Assert.Equal("Germany", manager.countryScroll.content.GetChild(0).name);

        // The next start finds the stored choice: the panel plays its disappear animation and only
        // the three rows show, with Germany active and first.
        Run.Start("Welcome", folder: folder);
        manager = Run.Find<CountryManager>();
        Assert.Equal("DisappearCountryPanel", manager.anim.playedState);
        Assert.Equal(new[] { "Germany", "Austria", "Switzerland" }, Shown(manager));
        Assert.Equal("Germany", manager.activeCountry.name);
        Assert.Equal(0, manager.activeCountry.transform.GetSiblingIndex());
    }

    [Fact]
    public void MainMenuSwitchesStatesAndTheExtendedMenu()
    {
        Run.Menu();
        MainMenuAnimationsController menus = Run.Find<MainMenuAnimationsController>();
        Animator anim = Run.Named("MenuAnimator").GetComponent<Animator>();
        // State 2 is the find menu. Closing the extended menu there keeps that state but still
        // plays StateExtMenu.
        Run.Find<MainMenuController>().ChangeState(2);
        Assert.Equal(DataController.UiState.FindMenu, Data.uiState);
        menus.CloseExtMennu();
        Assert.Equal((DataController.UiState.FindMenu, "StateExtMenu"), (Data.uiState, anim.playedState));
        // Toggling opens the extended menu and toggling again closes it to the main menu. Toggling
        // then closing also ends in the main menu with the disappear animation.
        menus.ToggleExtendedMenu();
        Assert.Equal((DataController.UiState.ExtendedMenu, "appearExtMenu"), (Data.uiState, anim.playedState));
        menus.ToggleExtendedMenu();
        Assert.Equal((DataController.UiState.MainMenu, "disappearExtMenu"), (Data.uiState, anim.playedState));
        menus.ToggleExtendedMenu();
        menus.CloseExtMennu();
        Assert.Equal((DataController.UiState.MainMenu, "disappearExtMenu"), (Data.uiState, anim.playedState));

        Vector2 start = menus.content.anchoredPosition;
        // With the snap target set to 1 and the content dragged 1500 to the left, 0.3 seconds
        // later the scroll must stand beyond 0.2 of its range.
        menus.miSnap.targetH = 1;
        menus.content.anchoredPosition = start + new Vector2(-1500, 0);
        Player.Play(0.3f);
        Assert.True(menus.scroll.horizontalNormalizedPosition > 0.2f);
        // ResetContent puts the snap target back to 0 and the content at its start position.
        menus.ResetContent();
        Assert.Equal((0f, start), (menus.miSnap.targetH, menus.content.anchoredPosition));
        Run.Find<MainMenuController>().LoadArScene();
        Assert.True(Run.Loaded("ImageRecognition"));
    }

    [Fact]
    public void MenuStartStoresTheDeviceDeletesExpiredFilesAndOpensLinks()
    {
        WithLang("ja_JP.UTF-8", () =>
        {
            Run.Start();
            Reach("Welcome");
            string dir = Application.persistentDataPath + "/";
            // Two cached videos, aged 15 and 0 days, with their dates stored in UTC under the file
            // names.
            foreach (int age in new[] { 15, 0 })
            {
                File.WriteAllText(dir + age + ".mp4", "x");
                PlayerPrefs.SetString(age + ".mp4", DateTime.Today.AddDays(-age).ToUniversalTime().ToString());
            }
            // Loading the menu records the language, device ID, write path and a 15-day limit,
            // then deletes 15.mp4. An age equal to the limit already counts as expired, while
            // 0.mp4 stays.
            Run.Load("MainMenu2");
            Assert.Equal(("Japanese", SystemInfo.deviceUniqueIdentifier, dir, 15.0), (Data.systemLanguage, Data.uniqueId, Data.writePath, Data.daysToDie));
            Assert.False(File.Exists(dir + "15.mp4"));
            Assert.True(File.Exists(dir + "0.mp4"));
            // A Japanese system language takes the link opener to its UK address; German, further
            // down, takes it to the German one.
            Run.Find<LinkOpener>().GoToUrl();
            Assert.True(Run.Printed("OpenURL: https://uk.lorvitra.example/aboutmazda/drive-together/"));
        });

        LinkToWebButton web = Run.Find<LinkToWebButton>();
        // A null name gives the default label. An empty link logs a warning and opens nothing, so
        // the log holds only two OpenURL lines in all.
        web.Init("https://www.example.com/visit", null);
        Assert.Equal("Visit us!", web.buttonLabel.text);
        web.GetComponent<Button>().onClick.Invoke();
        Assert.True(Run.Printed("OpenURL: https://www.example.com/visit"));
        web.Init(string.Empty, "Shop");
        Assert.Equal("Shop", web.buttonLabel.text);
        web.GetComponent<Button>().onClick.Invoke();
        Assert.True(Run.Printed("Warning: From LinkToWebButton.GoToWeb -> Link vacio."));
        Assert.Equal(2, Count("OpenURL:"));

        WithLang("de_DE.UTF-8", () => Run.Load("MainMenu2"));
        Assert.Equal("German", Data.systemLanguage);
        Run.Find<LinkOpener>().GoToUrl();
        Assert.True(Run.Printed("OpenURL: https://de.lorvitra.example/ueber-lorvitra/drive-together/"));
    }

    [Fact]
    public void MenuListsTheExperiencesAndOpensThePhoto()
    {
        Run.Menu();
        MenuGUIElementLoader loader = Run.Find<MenuGUIElementLoader>();
        AugmentToExperience[] items = loader.augmentContainer.GetComponentsInChildren<AugmentToExperience>();
        Assert.Equal(Data.expList.Count, items.Length);
        float height = 0;
        // Each item is 600 high when cell_height is 2, else 300; type 0 items are not clickable
        // and show SeeTogether. The container height adds spacing after every item, the last one
        // included: items of 300 and 600 with spacing 10 give 920.
        for (int i = 0; i < items.Length; i++)
        {
            ExpList exp = Data.expList[i];
            RectTransform item = (RectTransform)items[i].transform;
            Assert.Equal(exp.cell_height == 2 ? 600f : 300f, item.sizeDelta.y);
            Assert.Equal(exp.title, item.GetComponentInChildren<Text>(true).text);
            Assert.Same(exp.img, item.GetComponentInChildren<Image>().sprite.texture);
            Assert.Equal(exp.type != 0, item.GetComponent<Button>().interactable);
            Assert.Equal(exp.type == 0, item.Find("Image/SeeTogether").gameObject.activeSelf);
            height += item.sizeDelta.y + loader.spacing;
        }
        Assert.Contains(Data.expList, e => e.type == 0);
        Assert.Equal(height, loader.augmentContainer.sizeDelta.y);
        // The scroll bar gets one step per item.
        Assert.Equal(items.Length, loader.augmentContainer.GetComponentInParent<ScrollSlideBar>().GetComponentInChildren<Scrollbar>().numberOfSteps);

        // Opening the 360 photo stores it in DataController and switches to PhotoLoading.
        items.First(x => x.expType == AugmentToExperience.ExpType.Photo360).ChangeToExperience();
        Assert.Equal("Harbour", Data.activePhoto360.mediaName);
        Player.Frame();
        Assert.False(Run.Printed("Scene loaded: PhotoLoading"));
        Assert.True(Run.Loaded("PhotoLoading"));
    }

    [Fact]
    public void ExperienceChoiceFollowsTheMarkerAndTheType()
    {
        Run.Menu();
        AugmentToExperience[] items = Run.Find<MenuGUIElementLoader>().augmentContainer.GetComponentsInChildren<AugmentToExperience>();
        AugmentToExperience streaming = items.First(x => x.expType == AugmentToExperience.ExpType.VideoStreaming);
        // A streaming item without a marker only records the choice: after a second, the log still
        // holds just one menu load.
        Assert.Equal(string.Empty, streaming.markerId);
        streaming.ChangeToExperience();
        Assert.Same(streaming.sStrVideo, Data.activeStrVideo);
        Player.Play(1);
        Assert.Equal(1, Count("Scene loaded: MainMenu2"));
        AugmentToExperience marked = items.First(x => x.markerId != string.Empty);
        // An item with a marker records its ID and object, then goes to ArScene_01.
        marked.ChangeToExperience();
        Assert.Equal(("poster-car", marked.sObject), (Data.activeMarkerId, Data.active3dObj));
        Assert.True(Run.Loaded("ArScene_01"));

        // Back in the menu the marker ID is cleared. The items are looked up again because the
        // reload created new ones.
        Run.Load("MainMenu2");
        Assert.Equal(string.Empty, Data.activeMarkerId);
        items = Run.Find<MenuGUIElementLoader>().augmentContainer.GetComponentsInChildren<AugmentToExperience>();
        items.First(x => x.expType == AugmentToExperience.ExpType.Video360).ChangeToExperience();
        Assert.Equal("Drive", Data.activeVideo360.name);
        Assert.True(Run.Loaded("VideoLoading"));
    }

    [Fact]
    public void CarouselMovesWrapsAndFadesTheMusicIntoTheVideo()
    {
        Run.Menu();
        MenuController carousel = Run.Find<MenuController>();
        // The n-th element sits at the active place in white; every other element sits at the
        // inactive place in the inactive colour.
        void Active(int n)
        {
            Assert.Same(carousel.menuElementList[n], carousel.activeElement);
            for (int i = 0; i < carousel.menuElementList.Count; i++)
            {
                GameObject e = carousel.menuElementList[i];
                Assert.Same(i == n ? carousel.activePlace : carousel.inactivePlace, e.transform.parent);
                Assert.Equal(i == n ? Color.white : carousel.inactiveColor, e.GetComponentInChildren<RawImage>().color);
            }
        }
        Active(0);
        // Going back from element 0 wraps to the last, 2, and going forward from 2 wraps to 0.
        carousel.PrevElement();
        Active(2);
        carousel.NextElement();
        Active(0);
        carousel.NextElement();
        Active(1);

        AudioSource music = Run.Find<AudioSource>();
        // GoToVideo first sets the music to full volume, then fades it. After a second the volume
        // lies between 0.05 and 0.9, and the video scene has not loaded yet.
        music.volume = 0.4f;
        carousel.GoToVideo(1);
        Assert.Equal(1f, music.volume);
        Player.Play(1);
        Assert.InRange(music.volume, 0.05f, 0.9f);
        Assert.False(Run.Printed("Scene loaded: 01_Video360Scene"));
        Assert.True(Run.Until(() => Run.Printed("Scene loaded: 01_Video360Scene"), 10));
    }

    [Fact]
    public void ShareToggleIsStoredAndRestoredOnTheNextStart()
    {
        string folder = Run.NewFolder();
        Run.Menu(folder);
        ShareStats share = Run.Find<ShareStats>();
        // Sharing starts on. Turning it off stores 0 under toggled and clears the flag, and the
        // next start with the same folder restores it off.
        Assert.Equal((true, true), (share.shared.isOn, Data.shareStats));
        share.shared.isOn = false;
        share.ShareStatistics();
        Assert.Equal((0, false), (PlayerPrefs.GetInt("toggled"), Data.shareStats));

        Run.Start("MainMenu2", folder: folder);
        share = Run.Find<ShareStats>();
        Assert.Equal((false, false), (share.shared.isOn, Data.shareStats));
        share.shared.isOn = true;
        share.ShareStatistics();
        Assert.Equal((1, true), (PlayerPrefs.GetInt("toggled"), Data.shareStats));
    }

    [Fact]
    public void TutorialShowsOnceAndBringsTheButtonsBack()
    {
        string folder = Run.NewFolder();
        // A fresh folder, so the tutorial has not been shown yet and its canvas starts hidden.
        Run.Start("ArScene_01", folder: folder);
        TutorialManager tutorial = Run.Find<TutorialManager>();
        Animator anim = tutorial.tutorialCanvas.GetComponent<Animator>();
        Assert.False(tutorial.tutorialCanvas.activeSelf);
        // Showing it hides the reset and screenshot buttons, makes the lock button
        // non-interactable, and stores TutorialShown.
        tutorial.ShowTutorial(true);
        Assert.True(tutorial.tutorialCanvas.activeSelf);
        Assert.False(tutorial.btnResetManipulation.gameObject.activeSelf || tutorial.btnScreenshot.gameObject.activeSelf || tutorial.btnLock.interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown"));
        // Fading plays FadeOut, and the buttons come back once it ends, within 5.
        tutorial.FadeUsability();
        Assert.Equal("FadeOut", anim.playedState);
        Assert.False(tutorial.btnScreenshot.gameObject.activeSelf);
        Assert.True(Run.Until(() => tutorial.btnScreenshot.gameObject.activeSelf && tutorial.btnResetManipulation.gameObject.activeSelf, 5));
        Assert.True(tutorial.btnLock.interactable);

        // The flag is static, so it is set to false here to keep a value left by another test from
        // deciding the checks.
        ArModeController.disable = false;
        tutorial.OpenPhotoTutorial();
        Assert.Equal(("OpenPhoto", true, false), (anim.playedState, ArModeController.disable, tutorial.btnScreenshot.gameObject.activeSelf));
        tutorial.ClosePhotoTutorial();
        Assert.Equal(("ClosePhoto", false), (anim.playedState, ArModeController.disable));
        Assert.True(Run.Until(() => tutorial.btnScreenshot.gameObject.activeSelf, 5));
        // The photo tutorial opens only once: a second call leaves the ClosePhoto state and the
        // flag untouched.
        tutorial.OpenPhotoTutorial();
        Assert.Equal(("ClosePhoto", false), (anim.playedState, ArModeController.disable));
        Run.Find<TutorialAnimationEvents>().CloseThis();
        Assert.False(anim.enabled || tutorial.tutorialCanvas.activeSelf);

        Run.Start("ArScene_01", folder: folder);
        tutorial = Run.Find<TutorialManager>();
        // On the next start ShowTutorial still shows the canvas but leaves every button usable,
        // and the photo tutorial does not open.
        tutorial.ShowTutorial(true);
        Assert.True(tutorial.tutorialCanvas.activeSelf && tutorial.btnResetManipulation.gameObject.activeSelf && tutorial.btnScreenshot.gameObject.activeSelf && tutorial.btnLock.interactable);
        tutorial.OpenPhotoTutorial();
        Assert.False(ArModeController.disable);
    }

    [Fact]
    public void ArButtonAsksPermissionsThenLoadsTheArScene()
    {
        Run.Menu();
        // The AR button checks camera and storage permission, starts Vuforia and then loads the
        // scene.
        Run.Find<SuperSceneLoaderHandler>().LoadNextScene("ArScene_01");
        Assert.True(Run.Printed("We have permission to access camera!") && Run.Printed("We have permission to access external storage!"));
        Assert.True(VuforiaRuntime.Instance.HasInitialized);
        Assert.True(Run.Loaded("ArScene_01"));
    }

    [Fact]
    public void RefusedPermissionLoadsNothingAndTheTrackerStartsOnce()
    {
        Run.Menu();
        SuperSceneLoaderHandler handler = Run.Find<SuperSceneLoaderHandler>();
        foreach (string permission in new[] { "android.permission.CAMERA", "android.permission.WRITE_EXTERNAL_STORAGE" })
        {
            // Answers are cleared each round, so exactly one permission is refused at a time.
            // Either refusal alone stops the load and keeps Vuforia uninitialised, even after half
            // a second.
            AndroidRuntimePermissions.deviceAnswers.Clear();
            AndroidRuntimePermissions.deviceAnswers[permission] = AndroidRuntimePermissions.Permission.Denied;
            handler.LoadNextScene("ArScene_01");
        }
        Assert.True(Run.Printed("Permission camera state: Denied") && Run.Printed("Permission storage state: Denied"));
        Player.Play(0.5f);
        Assert.False(VuforiaRuntime.Instance.HasInitialized || Run.Printed("Scene loaded: ArScene_01"));

        AndroidRuntimePermissions.deviceAnswers.Clear();
        // With every permission granted, two round trips load ArScene_01 twice but print the
        // Vuforia start-up message only once.
        for (int i = 0; i < 2; i++)
        {
            Run.Find<SuperSceneLoaderHandler>().LoadNextScene("ArScene_01");
            Assert.True(Run.Until(() => Count("Scene loaded: ArScene_01") == i + 1, 10));
            Run.Load("MainMenu2");
        }
        Assert.Equal((1, 2), (Count("Se inicializa vuforia"), Count("Scene loaded: ArScene_01")));

        // Leaving for VersionChecker turns off the canvas found in the menu before the load.
        Run.Find<SuperSceneLoaderHandler>().LoadNextScene("VersionChecker");
        Assert.False(UnityEngine.Object.FindObjectOfType<Canvas>().enabled);
        Assert.True(Run.Loaded("VersionChecker"));
    }

    [Fact]
    public void SceneLoaderWithCallbackSwitchesGazeInputAndOtherButtonsLoadScenes()
    {
        Run.Menu();
        SuperSceneLoader loader = Singleton<SuperSceneLoader>.Instance;
        int called = 0;
        // The callback runs once the scene is in. The 360 photo scene turns gaze input and the
        // canvas on, and returning to the menu turns gaze input off again.
        loader.StartCoroutine(loader.LoadNextScene("360PhotoTeather", () => called++));
        Assert.True(Run.Until(() => called == 1, 10));
        Assert.True(Run.Find<GazeInputModule>().enabled && UnityEngine.Object.FindObjectOfType<Canvas>().enabled);
        loader.StartCoroutine(loader.LoadNextScene("MainMenu2", () => called++));
        Assert.True(Run.Until(() => called == 2, 10));
        Assert.False(Run.Find<GazeInputModule>().enabled);

        // These buttons load ArScene_01, reload it, and return to the menu, each within a frame;
        // the return is the third MainMenu2 load in the log.
        Run.Find<SceneLoader>().LoadArScene();
        Player.Frame();
        Assert.False(Run.Printed("Scene loaded: ArScene_01"));
        Assert.True(Run.Loaded("ArScene_01"));
        Run.Find<PlainUIEvents>().ResearchMarker();
        Player.Frame();
        Assert.Equal(2, Count("Scene loaded: ArScene_01"));
        Run.Find<scr_Buttons>().changeScene(3);
        Player.Frame();
        Assert.Equal(3, Count("Scene loaded: MainMenu2"));

        // Leaving ArScene_03 for the menu keeps it loaded with one root object active. Going back
        // does not load it again: the menu is unloaded, all of its roots are active again, and the
        // canvas is enabled.
        loader.StartCoroutine(loader.LoadNextScene("ArScene_03", () => called++));
        Assert.True(Run.Until(() => called == 3, 10));
        loader.StartCoroutine(loader.LoadNextScene("MainMenu2", () => called++));
        Assert.True(Run.Until(() => called == 4, 10));
        Scene ar = SceneManager.GetSceneByName("ArScene_03");
        Assert.Equal(new[] { "CraftARSDK" }, ar.GetRootGameObjects().Where(go => go.activeSelf).Select(go => go.name));
        loader.StartCoroutine(loader.LoadNextScene("ArScene_03", () => called++));
        Assert.True(Run.Until(() => called == 5, 10));
        Assert.Equal(1, Count("Scene loaded: ArScene_03"));
        Assert.False(SceneManager.GetSceneByName("MainMenu2").isLoaded);
        Assert.All(ar.GetRootGameObjects(), go => Assert.True(go.activeSelf));
        Assert.True(UnityEngine.Object.FindObjectOfType<Canvas>().enabled);
    }
}
