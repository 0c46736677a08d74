/*
 * Restores the statistics-sharing toggle from the PlayerPrefs key "toggled", stored as 1 or 0, and
 * copies it into DataController; ShareStatistics saves the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareStats: MonoBehaviour {
    public Toggle shared;
    void Start()
    {
        if (Debug.isDebugBuild)
        {
            shared.isOn = true;
        }

        // A saved value overrides the debug default; without one, debug builds start on and
        // release builds start off.
        if (PlayerPrefs.HasKey("toggled"))
        {
            shared.isOn = System.Convert.ToBoolean(PlayerPrefs.GetInt("toggled"));
        }
        else if (!Debug.isDebugBuild)
        {
            shared.isOn = false;
        }
        Singleton<DataController>.Instance.shareStats = shared.isOn;
    }
    public void ShareStatistics ()
   {
        Singleton<DataController>.Instance.shareStats = shared.isOn;
        PlayerPrefs.SetInt("toggled", (shared.isOn ? 1 : 0));
        PlayerPrefs.Save();
   }
}
