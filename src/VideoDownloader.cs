/*
 * Gets the active 360 video into the write path and then opens the scene video360teather 1. An
 * existing file skips the download and only updates its access record. Otherwise a SuperDownloader
 * with a 4096-byte buffer runs, pumped from Update, which shows progress and loads the scene when
 * done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;
using System;


public class VideoDownloader : MonoBehaviour
{
	public string videoName;
	SuperDownloader sDownloader;
	public Text progressText;
	string urlOrigen;
	string pathDestino;
	byte[] buffer = new byte[4096];

	// Use this for initialization
	void Start()
	{
		urlOrigen = Singleton<DataController>.Instance.activeVideo360.mediaUrl;
		videoName = Singleton<DataController>.Instance.activeVideo360.fileName;
		string fileName = Singleton<DataController>.Instance.writePath + videoName;
		Debug.Log(fileName);

		if (File.Exists(fileName))
		{
			Debug.Log("El archivo esta decargado.");
			progressText.text = string.Empty;
			// This access date uses the default DateTime string, while the completed download
			// below formats it with DataController's dateFormat.
			new AssetManager().UpdateAssetAccess(videoName, System.DateTime.Today.ToUniversalTime().ToString());
			SceneManager.LoadSceneAsync("video360teather 1");
		}
		else
		{
			Debug.Log("---------------------------------------------------------------------------------");
			Debug.Log("Descarga de archivo.");
			Debug.Log("--------------------" + "\n" + urlOrigen);
			sDownloader = new SuperDownloader(urlOrigen, fileName, buffer);
			sDownloader.StartDownload();
		}
	}



	// Update is called once per frame
	void Update()
	{
		if (sDownloader != null)
		{
			sDownloader.Update();
			progressText.text = "Downloaded: " + sDownloader.GetProgressString();
			// No checksum check runs here. Stopping the downloader clears IsDone, so the access
			// update and scene load run once while the scene loads.
			if (sDownloader.IsDone)
			{
				new AssetManager().UpdateAssetAccess(videoName, System.DateTime.Today.ToUniversalTime().ToString(Singleton<DataController>.Instance.dateFormat));
				SceneManager.LoadSceneAsync("video360teather 1");
				sDownloader.Abort();
			}
		}
	}

	public void CancelDownload()
	{
		// When the file already existed no downloader was created, so Abort throws on null, is
		// caught and logged, and the previous scene still loads.
		try
		{
			sDownloader.Abort();
		}
		catch
		{
			Debug.Log("No Downloader.");
		}
		SceneManager.LoadSceneAsync(Singleton<DataController>.Instance.lastScene);
	}
}
