/*
 * Drives one country entry in a scrollable country picker. A plain entry stores its country and
 * language as soon as it is clicked, while a multilanguage entry expands to show its language
 * items and collapses again. Expanding and collapsing change the entry's height frame by frame and
 * fade a child CanvasGroup. Both use the CountryManager fields canClick, routineCounter and
 * updateResize to block clicks while they run and to let the manager resize the scroll area when
 * the last one ends. StoreConfiguration writes the choice to the DataController singleton and
 * PlayerPrefs and makes this entry the manager's activeCountry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Country : MonoBehaviour
{
    /// <summary>
    /// The country and language pair that StoreConfiguration saves; for multilanguage entries,
    /// CountryLanguage.SetLanguage overwrites language before it is saved.
    /// </summary>
    [Serializable]
    public struct CountryOptions
    {
        public DataController.Country country;
        public DataController.Language language;
    }

    public CountryOptions _countryOptions = new CountryOptions();
    public Text title;
    public Button countryButton;
    /// <summary>
    /// Assigned by CountryManager.Start, which must run before any click reaches this entry.
    /// </summary>
    [HideInInspector] public CountryManager cManager;

    public bool isSelected;
    [Header("Multilenguaje")]
    public bool          isMultilanguage;
    public Transform     headerSeparator;
    public Transform     lastElmentSeparator;
    public Image         arrowImg;
    /// <summary>
    /// Each CountryLanguage child adds itself here in its Awake; the count sets how far
    /// OpenPanelRoutine grows the entry.
    /// </summary>
    public List<CountryLanguage> multiLanguageItemList = new List<CountryLanguage>();
    private bool         isExtended;
    /// <summary>
    /// Height added per language item when expanding; for example, 3 items add 243.
    /// </summary>
    private float        childLanguageHeight = 81;
    private RectTransform parentRect;
    /// <summary>
    /// Collapsed height, read in Start before any expansion, and the height ClosePanelRoutine
    /// shrinks back to.
    /// </summary>
    private float        defParentHeight;
    private CanvasGroup  cGroup;
    /// <summary>
    /// The button's disabled tint, painted on the button image when MarkAsActive(true) highlights a
    /// multilanguage entry.
    /// </summary>
    private Color        dColor;

    void Start()
    {
        //Llamamos al start del datacontroler para que funcione el singleton
        Singleton<DataController>.Instance.Start();

        try
        {
            cGroup = GetComponentInChildren<CanvasGroup>();
        }
        catch (Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From Country.Start -> Error: " + e.Message);
            }
        }
        parentRect      = gameObject.GetComponent<RectTransform>();
        defParentHeight = parentRect.sizeDelta.y;
        dColor          = countryButton.colors.disabledColor;

        // At startup, restores the highlight when this multilanguage entry is the saved country
        // and one of its language items has the saved language.
        if (isMultilanguage && Singleton<DataController>.Instance.selectedCountry == _countryOptions.country)
        {
            multiLanguageItemList.ForEach(x=>
            {
                if (x.language == Singleton<DataController>.Instance.desiredLanguage) MarkAsActive(true);
            });
        }
    }

    /// <summary>
    /// On a multilanguage entry, a click toggles the language list. When collapsed, every shown
    /// entry is deselected and this one expands; when expanded, it collapses. CountryLanguage also
    /// calls this after a delay to close the list. A plain entry is stored only while
    /// cManager.canClick is true.
    /// </summary>
    public void SelectThis()
    {
        // Mostrar el patrón que contiene los idiomas
        if (isMultilanguage)
        {
            if (!isExtended)
            {
                cManager.DeselectAll();
                ExpandMenu();
            }
            else
            {
                if (cManager.activeCountry == null)
                {
                    //Cuando seleccionamos idioma siguiente, el país es nulo por lo que es necesario mostrar el selector vertical de nuevo
                    cManager.anim.Play("DisappearCountryPanel");
                }
                CloseMenu();
            }
            UpdateExtendedArrow();
        }

        // Si solo se selecciona el país y no contiene idiomas asociados (No debería de pasar)
        else if (cManager.canClick)
        {
            cManager.DeselectAll();
            // Keeps the chosen plain entry from being clicked again until DeselectThis re-enables
            // it.
            countryButton.interactable = false;
            if (cManager.activeCountry == null)
            {
                //Cuando seleccionamos idioma siguiente, el país es nulo por lo que es necesario mostrar el selector vertical de nuevo
                cManager.anim.Play("DisappearCountryPanel");
            }
            else if (cManager.btnClose.gameObject.activeInHierarchy)
            {
                cManager.btnClose.gameObject.SetActive(true);
            }
            // Runs after the activeCountry check above, because StoreConfiguration assigns
            // activeCountry.
            StoreConfiguration();
        }
    }

    /// <summary>
    /// A multilanguage entry collapses, re-enables all its language buttons and drops its
    /// highlight; a plain entry only becomes clickable again.
    /// </summary>
    public void DeselectThis()
    {
        // Cerrar menú de selección de lenguaje
        if (isMultilanguage)
        {
            // CloseMenu animates only if the entry is extended and canClick is true, so this can
            // do nothing while another entry is animating.
            CloseMenu();
            countryButton.interactable = true;
            isSelected                 = false;
            multiLanguageItemList.ForEach(x => x.SetInteractable(true));
            MarkAsActive(isSelected);
            UpdateExtendedArrow();
        }
        else
        {
            countryButton.interactable = true;
        }
    }

    /// <summary>
    /// Scans every language item; it returns false for an empty list.
    /// </summary>
    public bool HasLanguageInChild(DataController.Language selectedLanguage)
    {
        bool result = false;
        multiLanguageItemList.ForEach(x =>
        {
            if (x.language == selectedLanguage) result = true;
        });
        return result;
    }

    /// <summary>
    /// Only multilanguage entries have a language layout; the fade out takes 0.2 s and the fade in
    /// 0.6 s.
    /// </summary>
    public void FadeOutLanguageLayout()
    {
        if (isMultilanguage)
        {
            StartCoroutine(FadeOutRoutine(0.2f));
        }
    }

    public void FadeInLanguageLayout()
    {
        if (isMultilanguage)
        {
            StartCoroutine(FadeInRoutine(0.6f));
        }
    }

    public void ExpandMenu()
    {
        if (!isExtended && cManager.canClick)
        {
            // Speed is in height units per second; for example, 3 items add 243, which takes about
            // 0.4 s at 600.
            StartCoroutine(OpenPanelRoutine(600));
        }
    }

    public void CloseMenu()
    {
        if (isExtended && cManager.canClick)
        {
            // Collapses at 750 units per second, a little faster than expanding.
            StartCoroutine(ClosePanelRoutine(750));
        }
    }

    /// <summary>
    /// For multilanguage entries, true paints the image with the disabled tint and sets the normal
    /// and highlighted tints to white. False restores a white image with clear tints. Plain entries
    /// just turn off the button while active. Either way, isSelected ends up equal to state.
    /// </summary>
    public void MarkAsActive(bool state)
    {
        if (isMultilanguage)
        {
            var currentColor = countryButton.colors;
            if (state)
            {
                currentColor.normalColor      = Color.white;
                currentColor.highlightedColor = Color.white;
                countryButton.image.color     = dColor;
            }
            else
            {
                countryButton.image.color     = Color.white;
                currentColor.normalColor      = Color.clear;
                currentColor.highlightedColor = Color.clear;
            }
            // ColorBlock is a struct, so the changed copy has to be assigned back to take effect.
            countryButton.colors = currentColor;
            // Applies the new colours right away instead of at the next canvas update.
            Canvas.ForceUpdateCanvases();
        }
        
        else
        {
           countryButton.interactable = !state;
        }
        
        isSelected = state;
    }

    /// <summary>
    /// Saves the choice as enum names, the form CountryManager.Awake parses back with Enum.Parse.
    /// It flushes PlayerPrefs, then makes this entry active and shows the close button.
    /// </summary>
    public void StoreConfiguration()
    {
        Singleton<DataController>.Instance.selectedCountry = _countryOptions.country;
        Singleton<DataController>.Instance.desiredLanguage = _countryOptions.language;
        PlayerPrefs.SetString("SelectedCountry", _countryOptions.country.ToString());
        PlayerPrefs.SetString("SelectedLanguage", _countryOptions.language.ToString());
        PlayerPrefs.Save();
        cManager.activeCountry = this;
        cManager.btnClose.gameObject.SetActive(true);
    }

    /// <summary>
    /// Linear fade: each frame, alpha drops by deltaTime/transitionTime, so it reaches about 0
    /// after transitionTime; 0.2 s at 60 fps is about 12 frames. Alpha is then set to exactly 0,
    /// and raycast blocking stays off the whole time.
    /// </summary>
    IEnumerator FadeOutRoutine(float transitionTime, Action onComplete = null)
    {
        float elapsedTime = 0;
        if (cGroup == null)
        {
            yield return new WaitForEndOfFrame();
        }

        cGroup.alpha = 1f;
        cGroup.interactable = true;
        cGroup.blocksRaycasts = false;

        while (elapsedTime < transitionTime)
        {
            cGroup.alpha -= (Time.deltaTime/ transitionTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        cGroup.alpha = 0;
        cGroup.interactable = false;
        cGroup.blocksRaycasts = false;
        if (onComplete != null) onComplete();
    }

    /// <summary>
    /// Mirrors the fade out, but turns raycast blocking on only after alpha is set to 1, so the
    /// language buttons take clicks only once fully shown.
    /// </summary>
    IEnumerator FadeInRoutine(float transitionTime, Action onComplete = null)
    {
        float elapsedTime = 0;

        cGroup.alpha = 0;
        cGroup.interactable = true;
        cGroup.blocksRaycasts = false;
        while (elapsedTime < transitionTime)
        {
            cGroup.alpha += (Time.deltaTime/ transitionTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        cGroup.alpha = 1;
        cGroup.blocksRaycasts = true;
        if (onComplete != null) onComplete();
    }

    IEnumerator OpenPanelRoutine(float speed)
    {
        isExtended = true;
        countryButton.interactable = false;
        cManager.canClick = false;
        // Counts running expand and collapse routines, so only the last one to finish clears
        // updateResize and resizes the scroll.
        cManager.routineCounter++;
        // While this is true, CountryManager.LateUpdate recomputes the layout every frame.
        cManager.updateResize = true;
        // The target comes from the current height; for example, 100 with 3 items gives 343.
        float final = parentRect.sizeDelta.y + childLanguageHeight * multiLanguageItemList.Count;

        // Update separator for different layout with language children
        if (headerSeparator != null && lastElmentSeparator != null)
        {
            headerSeparator.gameObject.SetActive(false);
            lastElmentSeparator.gameObject.SetActive(true);
        }

        FadeInLanguageLayout();
        while (parentRect.sizeDelta.y < final)
        {
            parentRect.sizeDelta = new Vector2(parentRect.sizeDelta.x, parentRect.sizeDelta.y + Time.deltaTime * speed);
            yield return null;
        }

        cManager.routineCounter--;
        if (cManager.routineCounter == 0)
        {
            cManager.updateResize = false;
            cManager.ResizeScroll();
        }
        countryButton.interactable = true;
        cManager.canClick  = true;
        // Expanding leaves the entry unhighlighted; a language item marks it later.
        MarkAsActive(false);
    }

    IEnumerator ClosePanelRoutine(float speed)
    {
        isExtended         = false;
        cManager.canClick  = false;
        cManager.routineCounter++;
        cManager.updateResize = true;

        FadeOutLanguageLayout();

        // Shrinks until the height reaches the collapsed height read in Start.
        while (parentRect.sizeDelta.y > defParentHeight)
        {
            parentRect.sizeDelta = new Vector2(parentRect.sizeDelta.x, parentRect.sizeDelta.y - Time.deltaTime * speed);
            yield return null;
        }

        cManager.routineCounter--;

        if (cManager.routineCounter == 0)
        {
            cManager.updateResize = false;
            cManager.ResizeScroll();
        }

        // Update separator for different layout with language children
        if (headerSeparator != null && lastElmentSeparator != null)
        {
            headerSeparator.gameObject.SetActive(true);
            lastElmentSeparator.gameObject.SetActive(false);
        }

        countryButton.interactable = true;
        cManager.canClick          = true;
    }

    /// <summary>
    /// While extended, the arrow is flipped vertically (y scale -1); otherwise it is at normal
    /// scale.
    /// </summary>
    private void UpdateExtendedArrow()
    {
        if (arrowImg == null)
        {
            Debug.LogWarning("From Country.UpdateExtendedArrow -> Falta la imagen de la flecha de isExtended.");
            return;
        }
        if (isExtended)
        {
            arrowImg.rectTransform.localScale = new Vector2(1,-1);
        }
        else
        {
            arrowImg.rectTransform.localScale = Vector2.one;
        }
    }
}
