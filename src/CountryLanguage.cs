/*
 * Handles one language choice inside a multilanguage Country. It registers itself with its parent
 * on Awake. When clicked, it writes its language into the parent's options, re-enables its sibling
 * buttons, disables its own button and highlights the parent.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CountryLanguage : MonoBehaviour
{
    public DataController.Language language;
    public Country                 parentCountry;
    private Button                 btnLanguage;

    void Awake()
    {
        btnLanguage = GetComponentInChildren<Button>();
        parentCountry.multiLanguageItemList.Add(this);
    }

    public void SetLanguage()
    {
        parentCountry._countryOptions.language = language;
        parentCountry.multiLanguageItemList.ForEach(x => x.SetInteractable(true));
        btnLanguage.interactable = false;
        // At 0.5 s SelectThis collapses the expanded parent, and StoreConfiguration follows at 0.6
        // s, so the collapse starts before the choice is saved.
        StartCoroutine(DelayMethod(parentCountry.SelectThis,              0.5f));
        StartCoroutine(DelayMethod(parentCountry.StoreConfiguration, 0.6f));
        parentCountry.MarkAsActive(true);

    }

    public void SetInteractable(bool state)
    {
        btnLanguage.interactable = state;
    }

    IEnumerator DelayMethod(Action method, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (method != null)
            method();
    }
}
