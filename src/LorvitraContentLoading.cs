/*
 * Loads the active 360 photo's asset bundle from the app's write path and hands its textures to
 * the PhotoManager on the object tagged Photo. OnDestroy later unloads the bundle together with
 * its loaded assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class LorvitraContentLoading : MonoBehaviour {

	public string bundleName;

	void Awake () {
	}

	WWW www;
	IEnumerator Start()
	{
		string wPath = Singleton<DataController>.Instance.writePath;
		Caching.CleanCache();
		bundleName = Singleton<DataController>.Instance.activePhoto360.mediaName;
		var myUri = new Uri(Singleton<DataController>.Instance.activePhoto360.mediaUrl);
		Debug.Log(bundleName);

		// The bundle name is replaced by the last segment of the media URL, so
		// .../files/pano.unity3d gives pano.unity3d, which must match the file name on disk.
		bundleName = Path.GetFileName(myUri.ToString());

		www = WWW.LoadFromCacheOrDownload("file://" + wPath + bundleName, 1);

		yield return www;

		UnityEngine.Object[] textureImported = www.assetBundle.LoadAllAssets(typeof(Texture));

		//Startup de las texturas dentro del asset bundle.
		GameObject.FindGameObjectWithTag("Photo").GetComponent<PhotoManager>().photoList.Clear();
		// When no Texture asset loads, the bundle's main asset is loaded by name instead. SetList
		// is only called in the other branch.
		if (textureImported.Length == 0)
		{
			String[] names = www.assetBundle.GetAllAssetNames();
			Debug.Log(www.assetBundle.GetAllAssetNames()[0]);
			for(int i=0; i < names.Length; i++)
			{
				Debug.Log(names[i]);
			}

			Texture texture = www.assetBundle.LoadAsset<Texture>(www.assetBundle.mainAsset.name);
			GameObject.FindGameObjectWithTag("Photo").GetComponent<PhotoManager>().photoList.Add(texture);
		}
		else
		{
			for (int i = 0; i < textureImported.Length; i++)
			{
				Texture texture = (Texture)textureImported[i];
				GameObject.FindGameObjectWithTag("Photo").GetComponent<PhotoManager>().photoList.Add(texture);
			}

			GameObject.FindGameObjectWithTag("Photo").GetComponent<PhotoManager>().SetList();
		}
	}

	void OnDestroy()
	{
		try
		{
			www.assetBundle.Unload(true);
		}
		catch(Exception e)
		{
			Debug.LogWarning("From " + GetType() + ".OnDestroy -> " + e.Message);
		}
		www.Dispose();
	}

}
