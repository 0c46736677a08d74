/*
 * Shared store that scenes reach through Singleton<DataController>.Instance. It holds device and
 * connection settings, the experience chosen for the next scene, menu and experience lists, UI
 * state and the statistics endpoints. AugmentToExperience writes the active* fields before it
 * loads a scene, and AssetManager copies writePath, daysToDie and dateFormat in its constructor.
 * Start does nothing, and every list starts empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DataController : Singleton<DataController>
{
    /// <summary>
    /// NONE comes first, so it is the default value of an unassigned Country, distinct from Unknown
    /// at the end.
    /// </summary>
    public enum Country
    {
        NONE,
        Austria,
        Belgium,
        Croatia,
        Czech,
        France,
        Denmark,
        Germany,
        Hungary,
        Italy,
        Ireland,
        Norway,
        Netherlands,
        Portugal,
        Poland,
        Romania,
        Slovakia,
        Slovenia,
        Spain,
        Sweden,
        Switzerland,
        Turkey,
        UnitedKingdom,
        Finland,
        Luxembourg,
        Estonia,
        Lithuania,
        Latvia,
        Greece,
        Bulgaria,
        Unknown,
    }

    /// <summary>
    /// Hungarian and Finnish come after Unknown, so reordering members would change the numeric
    /// values that enum fields serialize.
    /// </summary>
    public enum Language
    {
        NONE,
        Croatian,
        Czech,
        Danish,
        Dutch,
        English,
        French,
        German,
        Italian,
        Norwegian,
        Polish,
        Portuguese,
        Romanian,
        Slovak,
        Slovenian,
        Spanish,
        Swedish,
        Turkish,
        Unknown,
        Hungarian,
        Finnish
    }

    public string writePath;
    public bool isConnected;
    public string systemLanguage;
    public string deviceType;
    /// <summary>
    /// AssetManager adds this many days to an asset's last access time and deletes the asset once
    /// that moment is no later than today's date.
    /// </summary>
    public double daysToDie;
    public bool shareStats = true;
    public string user = "admin";

    public Serialized360Video activeVideo360;
    public Serialized360Photo activePhoto360;
    public SerializedStreaming activeStrVideo;
    public Serialized3D active3dObj;
    public SerializedLinkToWeb activeLinkExp;
    public Config config;

    /// <summary>
    /// Lista de experiencias del menú 0.
    /// </summary>
    public ExpList menu0List;
    public List<ExpList> expList = new List<ExpList>();
    public List<SerializedUiItem> uiItemList = new List<SerializedUiItem>();
    public List<SerializedUiItem> photoItemList = new List<SerializedUiItem>();
    public List<SerializedUiItem> videoItemList = new List<SerializedUiItem>();

    // Datos serializados de las experiencias.
    // Photo
    public List<Serialized360Photo> photoExpList = new List<Serialized360Photo>();

    // Video360
    public List<Serialized360Video> video360ExpList = new List<Serialized360Video>();

    // 3DObject
    public List<Serialized3D> obj3DExpList = new List<Serialized3D>();

    // StreamingVideo
    public List<SerializedStreaming> strVideoList = new List<SerializedStreaming>();

    /// <summary>
    /// Lista de experiencias del submenú 1
    /// </summary>
    public List<ExpList> menu1List = new List<ExpList>();

    /// <summary>
    /// AugmentToExperience sets this, and an empty value there selects the non-AR scenes.
    /// </summary>
    public string activeMarkerId;
    /// <summary>
    /// LorvitraVrInput uses a non-empty value here as the scene to return to.
    /// </summary>
    public string lastScene;
    public enum UiState
    {
        MainMenu,
        HelpMenu,
        FindMenu,
        Terms,
        Publisher,
        Carousel,
        ExtendedMenu
    }

    public UiState uiState;
    public string urlStatsOnline = "http://stats.example/api/v0/dataHotspots";
    public string urlStatsOffline = "http://stats.example/api/v0/dataHotspotsOffline";
    public string uniqueId;
    public Country selectedCountry;
    public Language desiredLanguage;
    public int experienceId;
    /// <summary>
    /// AssetManager replaces its own default format with this one.
    /// </summary>
    public string dateFormat = "yyyy-MM-dd HH:mm:sszz";

    public void Start()
    {
    }
}
