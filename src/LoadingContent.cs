using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading scene that puts the chosen bundle or video path into static fields for the next scene,
/// then loads it.
/// </summary>
public class LoadingContent : MonoBehaviour
{

    private string bundleName;
    public int sceneNum;
    public static AssetBundle aBundleActual;
    public static string videoActual;
   
    // Use this for initialization
    IEnumerator Start()
    {
        // The version passed below is always 1, so a cached copy would be reused even after the
        // file on disk changes. Clearing the cache forces a fresh read.
        Caching.CleanCache();

        // Set the selected Experience variables to use it in the AssetLoader scene
        bundleName = PlayerPrefs.GetString("aBundleName");

        //Check if the experience is a Soundmap or videogeometry to dont load the assetbundle because it doesnt have one
        if (PlayerPrefs.GetInt("ExpType") != 2 && PlayerPrefs.GetInt("ExpType") != 4 && PlayerPrefs.GetInt("ExpType") != 6)
        {


            // If the file is missing, aBundleActual keeps whatever it held before.
            if (File.Exists(Application.persistentDataPath + "/" + bundleName))
            {
                var www = WWW.LoadFromCacheOrDownload("file://" + Application.persistentDataPath + "/" + bundleName, 1);
                Debug.Log("file://" + Application.persistentDataPath + "/" + bundleName);
                yield return www;

                aBundleActual = www.assetBundle;
            }
        }else if(PlayerPrefs.GetInt("ExpType") == 2)
        {
            // Only the text before the first dot is kept, so "tour.unity3d" becomes "tour.mp4".
            string[] val = bundleName.Split('.');
            string newpath = Application.persistentDataPath + "/" + val[0] + ".mp4";
            if (File.Exists(newpath))
            {
                videoActual = newpath;
            }
        }

        // Time for the loading screen to be shown
        yield return new WaitForSeconds(2f);
        yield return SceneManager.LoadSceneAsync(sceneNum);
    }
}
