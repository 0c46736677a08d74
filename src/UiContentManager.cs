/*
 * Picks the extra 360 content whose name matches the active photo's media name and updates it for
 * the viewing mode. Start looks up that entry, hides all extra elements and finds a
 * HotSpotManager. UpdateExtraContent later hides everything when nothing matched, or passes the
 * mode to the matched entry. DataController.Instance.activePhoto360 must be set before Start runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UiContentManager : MonoBehaviour
{
    public ExtraElementsIn360 photoExtraElements;
    ExtraContentIn360 activeExtraContent;

    public HotSpotManager hManager;
    
    void Start()
    {
        activeExtraContent = CheckExtraContent(DataController.Instance.activePhoto360.mediaName);
        photoExtraElements.HideAll();

        hManager = FindObjectOfType<HotSpotManager>();
    }

    public void UpdateExtraContent(SceneController.VideoMode mode)
    {
        // By default the order of Start calls between components is not fixed, so a call made
        // before this Start sees no match yet and hides all elements.
        if (activeExtraContent == null)
        {
            photoExtraElements.HideAll();
            return;
        }

        activeExtraContent.UpdateElements(mode);
    }

    ExtraContentIn360 CheckExtraContent(string experienceName)
    {
        // A null or empty name always gives null, so every later update only hides the elements.
        if (!String.IsNullOrEmpty(experienceName))
        {
            ExtraContentIn360 matchingContent = null;

            // The whole list is scanned, so if two entries share a name the last one wins.
            photoExtraElements.extraElementList.ForEach(x => {
                // Uses string ==, an exact and case-sensitive comparison.
                if (x.name == experienceName)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("From UiContentManager.CheckExtraContent -> Coincidencia encontrada: " + experienceName);
                    }
                        
                    matchingContent = x;
                }
            });

            if (matchingContent == null)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("From UiContentManager.CheckExtraContent -> No ha habido coincidencias de nombre.");
                }
            }

            return matchingContent;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From UiContentManager.CheckExtraContent -> No se ha introducido ningún nombre. El resultado siempre será null.");
            }

            return null;
        }
    }
}
