using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenController : MonoBehaviour {

    public bool testing;
    public float waitTime;
    public string mainMenuScene;
    public string jsonString;
	public Fade fade; 
    private string platform;
    private SerializedItemList deserializer;
    public string ipNum = "203.0.113.57";
    public string url = "http://lorvitra.aldevia.example/api/v0/data";

	// Use this for initialization
	IEnumerator Start () 
	{
		platform = CheckDeviceType();
		Singleton<DataController>.Instance.lastScene = SceneManager.GetActiveScene().name;
		fade = GetComponent<Fade>();
		fade.FadeToAlpha ();

		#if UNITY_ANDROID
		Debug.Log("---------------------------UNITY_ANDROID----------------------------------------");
		Singleton<DataController>.Instance.writePath = Application.persistentDataPath + "/";
		Singleton<DataController>.Instance.deviceType = "android";
		Debug.Log("-------------Download Path: " + Singleton<DataController>.Instance.writePath + "--------------");
		#endif

		Debug.Log ("Sincronización de contenido con el server.--------------------------------------");
		Ping serverIpPing = new Ping (ipNum);
		float timeOut = 20f;
		while (!serverIpPing.isDone && timeOut > 0) {
			timeOut -= Time.deltaTime;
			yield return null;
		}
		if (timeOut < 0) {
			Debug.Log ("Sin conexion.");
			Singleton<DataController>.Instance.isConnected = false;
			deserializer = JsonUtility.FromJson<SerializedItemList>(jsonString);
		}
		else {
			Debug.Log ("Conectado.");
			Singleton<DataController>.Instance.isConnected = true;
			Singleton<DataController>.Instance.systemLanguage = Application.systemLanguage.ToString();

			WWWForm form = new WWWForm();

			form.AddField("username", "admin");
			form.AddField("password", "PASSWORD_PLACEHOLDER");
			form.AddField("platform", Singleton<DataController>.Instance.deviceType);
			form.AddField("language", Singleton<DataController>.Instance.systemLanguage);
			WWW www = new WWW(url, form.data);
			yield return www;
			Debug.Log(www.text);
			if (www.error == null)
			{
				try
				{
					deserializer = JsonUtility.FromJson<SerializedItemList>(www.text);
					if (deserializer.result.ack == 0)
					{
						Debug.Log("Error: " + deserializer.result.status_code + ". " + deserializer.result.error_message);
						Debug.Log("Loading default JSON.");
						deserializer = JsonUtility.FromJson<SerializedItemList>(jsonString);
					}
					else
					{
						Debug.Log("CorrectResult.");
					}
				}
				catch (System.Exception e)
				{
					Debug.Log(e.Message);
					deserializer = JsonUtility.FromJson<SerializedItemList>(jsonString);
				}
			}
			else
			{
				Debug.Log("WWW error: " + www.error);
				deserializer = JsonUtility.FromJson<SerializedItemList>(jsonString);
			}
		}
		List<ExpList> itemList = deserializer.experiences;
		Singleton<DataController>.Instance.expList = deserializer.experiences;
		for (int i = 0; i <= itemList.Count - 1; i++)
		{
			switch (itemList[i].type)
			{
				case 0:		//Experiencia invitame o info de la app.
					if (itemList[i].cell_image != string.Empty)
					{
						WWW www = new WWW(UrlParser(itemList[i].cell_image));
						yield return www;
						itemList[i].img = www.texture;
						www.Dispose();
					}
					break;
				case 1:         //Experiencia 360 foto.
					Serialized360Photo photoExp = new Serialized360Photo(Singleton<DataController>.Instance.expList[i]);
					Singleton<DataController>.Instance.photoExpList.Add(photoExp);
					if (itemList[i].cell_image != string.Empty)
					{
						WWW www = new WWW(UrlParser(itemList[i].cell_image));
						yield return www;
						itemList[i].img = www.texture;
						www.Dispose();
					}
					break;
				case 2:         //Experiencia 360 video.
					Serialized360Video video360Exp = new Serialized360Video(Singleton<DataController>.Instance.expList[i]);
					Singleton<DataController>.Instance.video360ExpList.Add(video360Exp);
					if (itemList[i].cell_image != string.Empty)
					{
						WWW www = new WWW(UrlParser(itemList[i].cell_image));
						yield return www;
						itemList[i].img = www.texture;
						www.Dispose();
					}
					break;
				case 3:         //Experiencia Streaming.
					SerializedStreaming strVideoExp = new SerializedStreaming(Singleton<DataController>.Instance.expList[i]);
					Singleton<DataController>.Instance.strVideoList.Add(strVideoExp);
					if (itemList[i].cell_image != string.Empty)
					{
						WWW www = new WWW(UrlParser(itemList[i].cell_image));
						yield return www;
						itemList[i].img = www.texture;
						www.Dispose();
					}
					break;
				case 4:         //Experiencia RA.
					Serialized3D objExp = new Serialized3D(Singleton<DataController>.Instance.expList[i]);
					Singleton<DataController>.Instance.obj3DExpList.Add(objExp);
					if (itemList[i].cell_image != string.Empty)
					{
						WWW www = new WWW(UrlParser(itemList[i].cell_image));
						yield return www;
						itemList[i].img = www.texture;
						www.Dispose();
					}
					break;
				default:
					Debug.Log("Tipo no reconocido.");
					break;
			}
		}
			//Recuperar config.
		
		Singleton<DataController>.Instance.config = deserializer.configuration;
		PlayerPrefs.SetInt("expirationLapse", deserializer.configuration.cache_expiration_lapse);
		if (deserializer.configuration.imgUrl != string.Empty) {

			WWW wwwConfig = new WWW (deserializer.configuration.imgUrl);
			yield return wwwConfig;
			Singleton<DataController>.Instance.config.augmentImg = wwwConfig.texture;
			wwwConfig.Dispose();
		}

		//Obtener fecha de expiración.
		double days = 15;
		if(PlayerPrefs.HasKey("expirationLapse"))
		{
			days = PlayerPrefs.GetInt("expirationLapse");
			Debug.Log("asdfggjkñldsjgñsldhk");
			Singleton<DataController>.Instance.daysToDie = days;
		}
		else
		{
			days = 12;
		}

		//Descarga de  assets.
		new AssetManager().CheckForAssets();
		
        yield return new WaitForSeconds(waitTime);
		fade.FadeToColor(LoadMainScene);

    }

    IEnumerator DelayLoadSceneRoutine(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        SceneManager.LoadSceneAsync(mainMenuScene);
    }

	void LoadMainScene(){
		SceneManager.LoadSceneAsync(mainMenuScene);
	}

	string CheckDeviceType()
	{
		string rResult = "unknown";
		if (Application.platform == RuntimePlatform.Android)
		{
			rResult = "android";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			rResult = "ios";
		}
		return rResult;
	}

	string UrlParser(string url)
	{
		return url.Replace(@"\\", "/").Replace(@"\", "/");
	}
}
