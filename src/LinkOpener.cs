/*
 * Opens the url stored on this object's NewMainMenuController through Application.OpenURL.
 */
using UnityEngine;

public class LinkOpener : MonoBehaviour {

    public void GoToUrl()
    {
        string url = GetComponent<NewMainMenuController>().url;
        Debug.Log(url);
        Application.OpenURL(url);
    }
}
