/*
 * On start, fills the DataController singleton with device data, turns off multi-touch and
 * anti-aliasing, and starts an asset check.
 */
using UnityEngine;

public class NewMenuController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        //Guardar idioma del device
        Singleton<DataController>.Instance.systemLanguage = Application.systemLanguage.ToString();
        Singleton<DataController>.Instance.uniqueId = SystemInfo.deviceUniqueIdentifier;
        //Forzar 1 toque.
        Input.multiTouchEnabled = false;
        //Escribir en memoria.
        Singleton<DataController>.Instance.writePath = Application.persistentDataPath + "/";
        
        Singleton<DataController>.Instance.deviceType = "android";
        // GetInt returns 0 when the expirationLapse key has never been saved, so daysToDie starts
        // at 0 on a first run.
        Singleton<DataController>.Instance.daysToDie = PlayerPrefs.GetInt("expirationLapse");
        //Descarga assets.
        new AssetManager().CheckForAssets();
        QualitySettings.antiAliasing = 0;
    }
}
