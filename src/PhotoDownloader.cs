using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System;

public class PhotoDownloader : MonoBehaviour
{
	public string assetName;
	SuperDownloader sDownloader;
	public Text progressText;
	string urlOrigen;
	public string url = "https://api.example/api/v0/data";
	string pathDestino;
	byte[] buffer = new byte[4096];
    private int retriesLeft = 2;
    private bool flag;
	string md5;
	string completePath;
	Serialized360Photo sPhoto;

	//setup json
	public string dumpJsonAndroid;
	public string dumpJsonPUTOIos;
	string dumpJson;
	SerializedItemList deserializer;

	void Awake()
	{
		#if UNITY_EDITOR
		dumpJson = dumpJsonAndroid;
		Debug.Log(dumpJson);
		#else
		dumpJson = dumpJsonAndroid;
		Debug.Log(dumpJson);
		#endif

		try
		{	//De JSON a SerializedItemList
			deserializer = JsonUtility.FromJson<SerializedItemList>(dumpJson);
			if (deserializer.result.ack == 0)       //No hay resultados
			{
				Debug.Log("Error: " + deserializer.result.status_code + ". " + deserializer.result.error_message);
				return;
			}
			else
			{
				Debug.Log("CorrectResult.");
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			return;
		}
			

		#region Inicializar items del menu7

		//Set Config
		PlayerPrefs.SetInt("expirationLapse", deserializer.configuration.cache_expiration_lapse);
		PlayerPrefs.Save();

		List<ExpList> eList = deserializer.experiences;
		Debug.Log(eList[0].type);
		sPhoto = new Serialized360Photo(eList[0]);
		Singleton<DataController>.Instance.activePhoto360 = sPhoto;

		#endregion
		flag = true;
	}


	// Use this for initialization
	IEnumerator Start()
	{
		//JSON request
		WWWForm form = new WWWForm();
		form.AddField( "username", "admin" );
		form.AddField( "password", "YOUR_PASSWORD");
		form.AddField("platform", Singleton<DataController>.Instance.deviceType);
		form.AddField("language", Singleton<DataController>.Instance.systemLanguage);
		form.AddField( "detected_marker", Singleton<DataController>.Instance.activePhoto360.marker_name );
		form.AddField( "device", Singleton<DataController>.Instance.uniqueId );
		form.AddField( "save_stats", Singleton<DataController>.Instance.shareStats.ToString());

		WWW www = new WWW(url, form.data);
		yield return www;

		if (www.error != null)
		{
			Debug.Log ("Error in www. " + www.error);
			StartCoroutine( Singleton<SuperSceneLoader>.Instance.LoadNextScene("MainMenu2"));
			yield break;
		}
		Debug.Log (www.text);

		try
		{	//De JSON a SerializedItemList
			deserializer = JsonUtility.FromJson<SerializedItemList>(www.text);
			if (deserializer.result.ack == 0)       //No hay resultados
			{
				Debug.Log("Error: " + deserializer.result.status_code + ". " + deserializer.result.error_message);

				//REDIRECCIONAMOS AL MENÚ PRINCIPAL
				StartCoroutine( Singleton<SuperSceneLoader>.Instance.LoadNextScene("MainMenu2"));
				yield break;
			}
			else
			{
				Debug.Log("CorrectResult.");
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);

			//REDIRECCIONAMOS AL MENÚ PRINCIPAL
			StartCoroutine( Singleton<SuperSceneLoader>.Instance.LoadNextScene("MainMenu2"));
			yield break;
		}

		#region Inicializar items del menu7

		//Set Config
		PlayerPrefs.SetInt("expirationLapse", deserializer.configuration.cache_expiration_lapse);
		PlayerPrefs.Save();

		List<ExpList> eList = deserializer.experiences;
		sPhoto = new Serialized360Photo(eList.Find(e => e.name == Singleton<DataController>.Instance.activePhoto360.mediaName));
		Singleton<DataController>.Instance.activePhoto360 = sPhoto;

		#endregion
		flag = true;
		urlOrigen = Singleton<DataController>.Instance.activePhoto360.mediaUrl;


		//Sacar el nombre del archivo de llegada ( ultima parte de la url )
		var myUri = new Uri(urlOrigen);
		assetName = Path.GetFileName(myUri.AbsolutePath);
		completePath = Singleton<DataController>.Instance.writePath + assetName;
		Debug.Log(completePath);
		Debug.Log(System.DateTime.Today.ToUniversalTime());
		if (File.Exists(completePath))
		{
			Debug.Log("El archivo esta decargado.");
			new AssetManager().UpdateAssetAccess(assetName, System.DateTime.Today.ToUniversalTime().ToString());
			progressText.text = string.Empty;
            StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene("360PhotoTeather"));

        }
		else
		{
			Debug.Log("---------------------------------------------------------------------------------");
			Debug.Log("Descarga de archivo.");

			sDownloader = new SuperDownloader(urlOrigen, completePath, buffer);
			sDownloader.StartDownload();
		}

	}
	// Update is called once per frame
	void Update()
	{
		if (sDownloader != null)
		{
			progressText.text = "Downloaded: " + sDownloader.GetProgressString();
			sDownloader.Update();
			if (sDownloader.IsDone && flag)
			{
				md5 = sPhoto.md5;
				Debug.Log("------------MD5--NEW--------" + md5);
				Debug.Log("------------MD5--SDL--------" + sDownloader.getMD5());
				if (sDownloader.getMD5() != md5)
                {
					Debug.Log("Md-5 Erroneo.");
					File.Delete(completePath);
					if (retriesLeft <= 0)
					{
						sDownloader.Abort();
						new AssetManager().UpdateAssetAccess(assetName, System.DateTime.Today.ToUniversalTime().ToString());

						StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene("MainMenu2"));
						return;
					}
					sDownloader.StartDownload();
					retriesLeft--;
				}
				else
                {
					Debug.Log("----primer-------");
					sDownloader.Abort();
                    StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene("360PhotoTeather"));
					flag = false;
                }
			}
		}
		else
		{
			Debug.Log("------else-------");
		}
	}

	public void CancelDownload()
	{
		try
		{
			sDownloader.Abort();
		}
		catch
		{
			Debug.Log("No Downloader.");
		}
		StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene("ArMode"));
	}

    void LoadPhotoScene()
    {
        StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene("360PhotoTeather"));
    }

    void LoadPrevScene()
    {
        StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene(Singleton<DataController>.Instance.lastScene));
    }
}
