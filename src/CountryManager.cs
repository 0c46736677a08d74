/*
 * Controls the country picker as a whole. Awake loads the saved country and language from
 * PlayerPrefs into the DataController singleton. Start links every Country to this manager,
 * filters the shown entries by language, and either leaves the picker open or highlights the saved
 * country and plays DisappearCountryPanel. The manager also holds the state that Country entries
 * share while animating, and it keeps rectToResize matched to the content height.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CountryManager : MonoBehaviour
{

    public  ScrollRect           countryScroll;
    private RectTransform        content;
    public  RectTransform rectToResize;
    /// <summary>
    /// Height of rectToResize read in Start; ResizeScroll never makes the rect taller than this,
    /// and ResizeScrollRoutine returns to it.
    /// </summary>
    private float                defRectHeight;
    public  Button               btnShowAll;
    public  Button               btnClose;
    public  List<Country>        countryList      = new List<Country>();
    /// <summary>
    /// The entries currently shown; DeselectAll, CloseAll and SortListByName act only on these.
    /// </summary>
    private List<Country>        activeCountryList = new List<Country>();
    public  Country              activeCountry;
    public  bool                 updateResize;
    public  bool                 canClick = true;
    /// <summary>
    /// Number of expand and collapse routines running in Country entries.
    /// </summary>
    public  int                  routineCounter;
    private AnimationCurve  smoothCurve;
    public Animator      anim;

    void Awake()
    {
        // "NONE" marks that nothing is saved yet, which Start tests for. A saved value that is not
        // an enum name makes Enum.Parse throw here.
        if (!PlayerPrefs.HasKey("SelectedCountry"))
            PlayerPrefs.SetString("SelectedCountry", "NONE");
        else
            Singleton<DataController>.Instance.selectedCountry = (DataController.Country)System.Enum.Parse(typeof(DataController.Country), PlayerPrefs.GetString("SelectedCountry"));
        if (!PlayerPrefs.HasKey("SelectedLanguage"))
            PlayerPrefs.SetString("SelectedLanguage", "NONE");
        else
            Singleton<DataController>.Instance.desiredLanguage = (DataController.Language)System.Enum.Parse(typeof(DataController.Language), PlayerPrefs.GetString("SelectedLanguage"));
        PlayerPrefs.Save();
    }

    void Start()
    {
        countryList.ForEach(x => x.cManager = this);
        if (countryScroll != null)
        {
            content = countryScroll.content;
        }
        if (rectToResize != null)
        {
            defRectHeight = rectToResize.sizeDelta.y;
        }

        bool showCountries = false;

        if (Debug.isDebugBuild)
        {
            Debug.Log(PlayerPrefs.GetString("SelectedCountry") + ", " + PlayerPrefs.GetString("SelectedLanguage"));
        }
        
        // With no saved country, or a saved country but no saved language, entries are filtered by
        // the system language and the picker stays open. With both saved, entries are filtered by
        // the saved language, the saved country is highlighted and the panel is hidden.
        if (PlayerPrefs.GetString("SelectedCountry") == "NONE")
        {
            FindCountriesByLanguage(Singleton<DataController>.Instance.systemLanguage);
            showCountries = true;
        }
        else if (PlayerPrefs.GetString("SelectedLanguage") != "NONE")
        {
            FindCountriesByLanguage(Singleton<DataController>.Instance.desiredLanguage.ToString());
            SetActiveCountry(Singleton<DataController>.Instance.selectedCountry);
            showCountries = false;
        }
        else
        {
            FindCountriesByLanguage(Singleton<DataController>.Instance.systemLanguage);
            showCountries = true;
        }

        if (!showCountries)
        {
            anim.Play("DisappearCountryPanel");
        }
        else
        {
            btnClose.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// During Country animations, forces the canvas and vertical layout to recompute, turns the
    /// ContentSizeFitter off and resizes; ResizeScroll turns the fitter back on at its end.
    /// </summary>
    void LateUpdate()
    {
        if (updateResize)
        {
            Canvas.ForceUpdateCanvases();
            countryScroll.content.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
            countryScroll.content.GetComponent<ContentSizeFitter>().enabled = false;
            ResizeScroll();
        }
    }

    /// <summary>
    /// An Unknown country or language leaves the singleton's current value unchanged and only logs
    /// in debug builds; the given entry is then shown alone and selected.
    /// </summary>
    public void SelectCountry(DataController.Country country, DataController.Language language, Country selectedCountry)
    {
        if (country == DataController.Country.Unknown)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("From CountryManager.SelectCountry -> No se ha seleccionado ningún país.");
        }
        else
        {
            Singleton<DataController>.Instance.selectedCountry = country;
        }
        if (language == DataController.Language.Unknown)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("From CountryManager.SelectCountry -> No se ha seleccionado ningún idioma.");
        }
        else
        {
            Singleton<DataController>.Instance.desiredLanguage = language;
        }
        ShowCountries(selectedCountry);
    }

    /// <summary>
    /// Turns on every entry and makes it shown, collapses the multilanguage ones and puts the
    /// active country first. It then eases rectToResize back to its default height over 0.5 s and
    /// fades out the show-all button at 4 alpha per second, about 0.25 s.
    /// </summary>
    public void ShowAll()
    {
        activeCountryList.Clear();
        countryList.ForEach(x =>
        {
            if (!x.gameObject.activeInHierarchy)
            {
                x.gameObject.SetActive(true);
            }
            activeCountryList.Add(x);
        });

        CloseAll();
        SortBySelected();
        StartCoroutine(ResizeScrollRoutine(0.5f));
        StartCoroutine(CrossFade(btnShowAll.GetComponent<CanvasGroup>(), 0, 4));

    }

    public void DeselectAll()
    {
        activeCountryList.ForEach(x => x.DeselectThis());
    }

    /// <summary>
    /// If the content's extent, |content.rect.y|, is below the default height, the rect shrinks to
    /// the content height plus the show-all button's height and vertical scrolling is off. For
    /// example, content 500 and button 60 give 560. Otherwise the default height and scrolling are
    /// restored.
    /// </summary>
    public void ResizeScroll()
    {
        if (Mathf.Abs(content.rect.y) < Mathf.Abs(defRectHeight))
        {
            rectToResize.sizeDelta = new Vector2(rectToResize.sizeDelta.x, content.sizeDelta.y + btnShowAll.GetComponent<RectTransform>().rect.height);
            countryScroll.vertical = false;
        }
        else if (rectToResize.rect.height != defRectHeight)
        {
            rectToResize.sizeDelta = new Vector2(rectToResize.sizeDelta.x, defRectHeight);
            countryScroll.vertical = true;
        }
        // Turns the fitter back on after LateUpdate turned it off.
        countryScroll.content.GetComponent<ContentSizeFitter>().enabled = true;
    }

    public void CloseAll()
    {
        activeCountryList.ForEach(x =>
        {
            if (x.isMultilanguage)
            {
                x.CloseMenu();
            }
        });
    }

    /// <summary>
    /// Orders the shown entries by country name, moves the active one to the top and scrolls to the
    /// top, where a normalized position of 1 is the top.
    /// </summary>
    public void SortBySelected()
    {
        if (activeCountry != null)
        {
            if (activeCountry != null)
            {
                SortListByName();
                activeCountry.MarkAsActive(true);
                activeCountry.transform.SetAsFirstSibling();
            }
            else
            {
                Debug.LogWarning("From CountryManager.SetActiveCountry -> No se encuentra el país seleccionado.");
            }
            countryScroll.verticalNormalizedPosition = 1;
        }
    }

    private void ShowCountries()
    {
        countryList.ForEach(x => x.DeselectThis());
    }

    /// <summary>
    /// Hides and deselects every entry, then shows and selects only the given one, which becomes
    /// activeCountry; selected must not be null.
    /// </summary>
    private void ShowCountries(Country selected)
    {
        countryList.ForEach(x => 
        {
            x.DeselectThis();
            x.gameObject.SetActive(false);
        });
        activeCountry = selected;
        activeCountry.gameObject.SetActive(true);
        activeCountry.SelectThis();
    }

    /// <summary>
    /// Hides and deselects every entry, then turns on only those in the given list.
    /// </summary>
    private void ShowCountries(List<Country> selected)
    {
        countryList.ForEach(x =>
        {
            x.DeselectThis();
            x.gameObject.SetActive(false);
        });
        selected.ForEach(x => x.gameObject.SetActive(true));
    }

    /// <summary>
    /// If the name does not parse to a language, lang stays Unknown and every country is shown.
    /// Otherwise it shows the entries whose own language matches plus multilanguage entries with a
    /// matching language item. The resize waits for the end of the frame so the newly shown entries
    /// are laid out.
    /// </summary>
    private void FindCountriesByLanguage(string selectedLanguage)
    {
        DataController.Language lang = DataController.Language.Unknown;
        try
        {
            lang = (DataController.Language)System.Enum.Parse(typeof(DataController.Language), selectedLanguage);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("From CountryManager.FindCountriesByLanguage -> Error\n" + e.Message);
        }
        finally
        {
            if (lang == DataController.Language.Unknown)
            {
                if (Debug.isDebugBuild)
                    Debug.Log("From CountryManager.FindCountriesByLanguage -> Idioma desconocido.");
                ShowAll();
            }
            else
            {
                // Seleccionamos con el idioma y los padres asociados.
                activeCountryList = countryList.FindAll(x => x._countryOptions.language == lang);
                countryList.ForEach(x =>
                {
                    if (x.isMultilanguage && x.HasLanguageInChild(lang)) activeCountryList.Add(x);
                });

                // Mostramos todos los países
                ShowCountries(activeCountryList);
                StartCoroutine(ResizeScrollRoutine());
            }

        }

    }

    /// <summary>
    /// If several entries share the country, the last one in the list wins; it returns null if none
    /// match.
    /// </summary>
    private Country SearchCountry(DataController.Country selectedCountry)
    {
        Country result = null;
        countryList.ForEach(x =>
        {
            if (x._countryOptions.country == selectedCountry)
                result = x;
        });
        return result;
    }

    private void SetActiveCountry(DataController.Country selectedCountry)
    {
        activeCountry = SearchCountry(selectedCountry);
        if (activeCountry != null)
        {
            activeCountry.MarkAsActive(true);
            activeCountry.transform.SetAsFirstSibling();
        }
        else
        {
            Debug.LogWarning("From CountryManager.SetActiveCountry -> No se encuentra el país seleccionado.");
        }
    }

    private void SortListByName()
    {
        // Sorts alphabetically by the country enum's name, then gives each entry its position in
        // that order as its sibling index.
        List<Country> sortedList = activeCountryList.OrderBy(x => x._countryOptions.country.ToString()).ToList();
        sortedList.ForEach(x =>
        {
            x.transform.SetSiblingIndex(sortedList.IndexOf(x));
            Debug.Log(x.name);
        });
    }

    IEnumerator ResizeScrollRoutine()
    {
        yield return new WaitForEndOfFrame();
        ResizeScroll();
    }

    /// <summary>
    /// Eases the height from its current value to the default height over transitionTime, then sets
    /// it to the default exactly.
    /// </summary>
    IEnumerator ResizeScrollRoutine(float transitionTime)
    {
        smoothCurve = AnimationCurve.EaseInOut(0, rectToResize.sizeDelta.y, transitionTime, defRectHeight);
        for (float t = 0; t < transitionTime; t += Time.deltaTime)
        {
            float newPos = smoothCurve.Evaluate(t);
            rectToResize.sizeDelta = new Vector2(rectToResize.sizeDelta.x, newPos);
            yield return null;
        }
        ResizeScroll();
        rectToResize.sizeDelta = new Vector2(rectToResize.sizeDelta.x, defRectHeight);
    }

    /// <summary>
    /// The direction is decided before the target is clamped. Alpha moves by speed per second; for
    /// example, 4 from 1 to 0 takes about 0.25 s. It ends exactly on the target, and raycasts are
    /// blocked only after fading up.
    /// </summary>
    IEnumerator CrossFade(CanvasGroup cGroup, float alphaTarget, float speed)
    {
        bool upwards = alphaTarget > cGroup.alpha;
        alphaTarget  = Mathf.Clamp01(alphaTarget);
        if (upwards)
        {
            while (cGroup.alpha < alphaTarget)
            {
                cGroup.alpha += Time.deltaTime * speed;
                yield return null;
            }
            cGroup.blocksRaycasts = true;
        }
        else
        {
            while (cGroup.alpha > alphaTarget)
            {
                cGroup.alpha -= Time.deltaTime * speed;
                yield return null;
            }
            cGroup.blocksRaycasts = false;
        }
        cGroup.alpha = alphaTarget;
    }
}
