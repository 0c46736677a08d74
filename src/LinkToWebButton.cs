/*
 * Opens a set web address when the attached Button is clicked; Init sets the address and the
 * label, and an empty or null label becomes the default text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinkToWebButton : MonoBehaviour
{
    public Text buttonLabel;
    public string urlToWeb = string.Empty;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(GoToWeb);
    }

    public void Init(string url, string label)
    {
        urlToWeb = url;

        if (string.IsNullOrEmpty(label))
        {
            buttonLabel.text = "Visit us!";
        }
        else
        {
            buttonLabel.text = label;
        }
    }

    public void GoToWeb()
    {
        // An empty or null address opens nothing and only logs a warning in debug builds.
        if (!string.IsNullOrEmpty(urlToWeb))
        {
            Application.OpenURL(urlToWeb);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From LinkToWebButton.GoToWeb -> Link vacio.");
            }
        }
    }
}
