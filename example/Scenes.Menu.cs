// The main menu scene: menu controllers, the experience list with its item prefabs, links,
// statistics, scene switching and the carousel with its music.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Built for MainMenu2, the scene both theatre scenes name as their previous scene.
    /// </summary>
    static void MainMenu2()
    {
        Transform canvas = Basics(true);
        Go("Music").AddComponent<AudioSource>();

        GameObject menu = Go("MainMenu");
        // Fader adds a Fade to the menu object and a full-screen FadePanel to the canvas.
        Fader(menu, canvas);
        MainMenuController controller = menu.AddComponent<MainMenuController>();
        // ImageRecognition is registered with only the basic camera, event system and canvas.
        controller.arSceneName = "ImageRecognition";
        menu.AddComponent<NewMenuController>();
        menu.AddComponent<AndroidBackToScene>();
        // Sets the menu's forced orientation to auto-portrait.
        menu.AddComponent<ForceOrientation>().orientation = ForceOrientation.Orientation.AutoPortrait;
        Go("DebugPanel").AddComponent<DebugStuff.DebugBuild>();

        GameObject links = Go("Links");
        links.AddComponent<NewMainMenuController>().uiAnimator = Ui<Animator>("UiAnimator", canvas);
        links.AddComponent<LinkOpener>();
        GameObject web = Ui("WebButton", canvas, 300, 80);
        web.AddComponent<Button>();
        web.AddComponent<LinkToWebButton>().buttonLabel = Ui<Text>("Label", web.transform);

        GameObject menus = Ui("Menus", canvas, 1080, 1920);
        Ui<Animator>("MenuAnimator", menus.transform);
        GameObject pages = Ui("Pages", menus.transform, 1080, 1500);
        ScrollRect pageScroll = pages.AddComponent<ScrollRect>();
        // The content is 3240 wide, three 1080-wide pages, so the snap points 0, 0.5 and 1 are the
        // three page positions of the scroll.
        pageScroll.content = Rect(Ui("PagesContent", pages.transform, 3240, 1500));
        ScrollRectSnap snap = pages.AddComponent<ScrollRectSnap>();
        snap.points = new[] { 0f, 0.5f, 1f };
        MainMenuAnimationsController animations = menus.AddComponent<MainMenuAnimationsController>();
        animations.content = pageScroll.content;
        animations.scroll = pageScroll;
        animations.miSnap = snap;

        GameObject prefabs = Go("Prefabs");
        // The holder is inactive, so the item templates under it are not active. Commands.Find
        // only sees active components and cannot reach them.
        prefabs.SetActive(false);
        GameObject augment = Ui("AugmentScroll", pages.transform, 1000, 1400);
        augment.AddComponent<ScrollSlideBar>();
        Ui<Scrollbar>("Scrollbar", augment.transform);
        // Content sits under Viewport inside AugmentScroll. It starts 0 high, with a vertical
        // layout group stacking whatever is added.
        GameObject container = Ui("Content", Ui("Viewport", augment.transform, 1000, 1400).transform, 1000, 0);
        container.AddComponent<VerticalLayoutGroup>();
        MenuGUIElementLoader loader = Go("Experiences").AddComponent<MenuGUIElementLoader>();
        // The short and long templates differ only in height: 300 and 600.
        loader.shortUiItem = Item("ShortItem", prefabs.transform, 300);
        loader.longUiItem = Item("LongItem", prefabs.transform, 600);
        loader.augmentContainer = Rect(container);
        loader.spacing = 20;

        GameObject popup = Ui("Popup", canvas, 600, 400);
        // The popup starts at zero scale. Its scaler has an ease-in-out curve from 0 to 1 and a
        // time of 0.5.
        popup.transform.localScale = Vector3.zero;
        AutoScaler scaler = Ui<AutoScaler>("Scaler", popup.transform);
        scaler.appearCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        scaler.timeToScale = 0.5f;

        GameObject share = Ui("ShareStats", canvas, 200, 80);
        // The toggle sits on the same object as ShareStats.
        share.AddComponent<ShareStats>().shared = share.AddComponent<Toggle>();
        GameObject stats = Go("Stats");
        stats.AddComponent<PingHelper>().serverIp = "127.0.0.1";
        stats.AddComponent<StatsHandler>();
        Go("SceneSwitcher").AddComponent<SuperSceneLoaderHandler>();
        GameObject arButton = Ui("ArButton", canvas, 200, 80);
        // A second Fader: the canvas now holds two FadePanel objects, each with a sprite tagged
        // FadeSprite.
        Fader(arButton, canvas);
        arButton.AddComponent<SceneLoader>();

        GameObject carousel = Ui("Carousel", canvas, 1000, 600);
        MenuController carouselMenu = carousel.AddComponent<MenuController>();
        carouselMenu.activePlace = Rect(Ui("ActivePlace", carousel.transform, 400, 400));
        carouselMenu.inactivePlace = Rect(Ui("InactivePlace", carousel.transform, 200, 200));
        // Inactive elements get a mid-grey, fully opaque colour.
        carouselMenu.inactiveColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        for (int i = 1; i <= 3; i++)
        {
            // Each element starts under the inactive place, 300 by 300, with a Picture RawImage.
            // The list order is Element1 to Element3.
            GameObject element = Ui("Element" + i, carouselMenu.inactivePlace, 300, 300);
            Ui<RawImage>("Picture", element.transform);
            carouselMenu.menuElementList.Add(element);
        }
    }

    /// <summary>An experience item prefab: its button, picture with content marks, and title bar.</summary>
    static RectTransform Item(string name, Transform holder, float height)
    {
        GameObject item = Ui(name, holder, 1000, height);
        AugmentToExperience experience = item.AddComponent<AugmentToExperience>();
        // The button's click calls ChangeToExperience on the same item's AugmentToExperience.
        item.AddComponent<Button>().onClick.AddListener(experience.ChangeToExperience);
        GameObject picture = Ui("Image", item.transform, 1000, height);
        picture.AddComponent<Image>();
        Ui("HasContent", picture.transform, 60, 60);
        // SeeTogether starts hidden, while HasContent stays visible.
        Ui("SeeTogether", picture.transform, 300, 60).SetActive(false);
        Ui<Text>("Title", Ui("TitleBar", item.transform, 1000, 80).transform);
        return Rect(item);
    }
}
