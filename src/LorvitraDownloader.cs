using UnityEngine;

/// <summary>
/// Downloads one fixed bundle into the app's writable data folder (StreamingAssets is read-only
/// inside the Android package) and calls StartLoadingAsset once the download is done.
/// </summary>
public class LorvitraDownloader : MonoBehaviour {

	public string urlOrigen = "https://downloads.example/pruebas_ark/android.unity3d";
	string pathDestino;
	SuperDownloader sDownloader;
	string completePath;
	byte[] buffer = new byte[4096];


	// Use this for initialization
	void Start () {
		completePath = Application.persistentDataPath +"/" + "android.unity3d";
		Debug.Log ("---------------------------------------------------------------------------------");
		Debug.Log (completePath);
		sDownloader = new SuperDownloader (urlOrigen, completePath, buffer);
		sDownloader.StartDownload ();
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log (sDownloader.IsDone);
		// Stopping the downloader clears IsDone, so StartLoadingAsset runs once after completion.
		if (sDownloader.IsDone) 
		{
			StartLoadingAsset ();
			sDownloader.Abort ();
		}
	}

	public void StartLoadingAsset()
	{
		
		Debug.Log ("Starting Loading Asset.");

	}
}
