/*
 * On start, picks a local page address for the device language and stores it in the public url
 * field. The field is hidden from the Inspector, so only code sets it. Start also turns
 * anti-aliasing off.
 */
using UnityEngine;

public class NewMainMenuController : MonoBehaviour {

    public Animator uiAnimator;
    [HideInInspector]
    public string url;

    // Use this for initialization
    void Start ()
    {
        UrlToLanguage();
        // The value is written only when it is nonzero, so a setting that is already off is left
        // alone; either way it ends at zero.
        if (QualitySettings.antiAliasing != 0)
        {
            QualitySettings.antiAliasing = 0;
        }
    }

    /// <summary>
    /// The stored language is compared in order against exact, case-sensitive names, and the first
    /// match wins; each branch assigns one fixed address.
    /// </summary>
    void UrlToLanguage()
    {
        // The names match SystemLanguage enum names because NewMenuController stores
        // Application.systemLanguage.ToString(), so SystemLanguage.SerboCroatian gives
        // "SerboCroatian".
        string lang = Singleton<DataController>.Instance.systemLanguage;
        if (lang == "German")
        {
            url = @"https://de.lorvitra.example/ueber-lorvitra/drive-together/";
        }
        else if (lang == "English")
        {
            url = @"https://uk.lorvitra.example/aboutmazda/drive-together/";
        }
        else if (lang == "Spanish")
        {
            url = @"http://es.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Italian")
        {
            url = @"http://it.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Norwegian")
        {
            url = @"http://no.lorvitra.example/om-lorvitra/drive-together/";
        }
        else if (lang == "Swedish")
        {
            url = @"http://se.lorvitra.example/om-lorvitra/drive-together/";
        }
        else if (lang == "French")
        {
            url = @"http://fr.lorvitra.example/philosophie-lorvitra/drive-together/";
        }
        else if (lang == "Czech")
        {
            url = @"http://cz.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Hungarian")
        {
            url = @"http://hu.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Slovak")
        {
            url = @"http://sk.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "SerboCroatian")
        {
            url = @"http://hr.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Romanian")
        {
            url = @"http://ro.lorvitra.example/spiritul-lorvitra/drive-together/";
        }
        else if (lang == "Slovenian")
        {
            url = @"http://si.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Turkish")
        {
            url = @"http://tr.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Danish")
        {
            url = @"http://dk.lorvitra.example/om-lorvitra/drive-together/";
        }
        else if (lang == "Dutch")
        {
            url = @"http://nl.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Portuguese")
        {
            url = @"http://pt.lorvitra.example/lorvitra-spirit/drive-together/";
        }
        else if (lang == "Polish")
        {
            url = @"http://pl.lorvitra.example/filozofia-mazdy/drive-together/";
        }
        else
        {
            // Any other language, including a null value, falls through to the English address;
            // the log line appears only in development builds.
            if (Debug.isDebugBuild)
            {
                Debug.Log("Setting url to english by default.");
            }
            url = @"https://uk.lorvitra.example/aboutmazda/drive-together/";
        }
    }
}
