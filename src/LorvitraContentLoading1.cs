/*
 * Loads the bundle bundleName.unity3d from StreamingAssets, instantiates its asset named Model at
 * the origin, and gives it to the AR3dController on the same object at scale 0.008.
 */
using UnityEngine;
using System.Collections;

public class LorvitraContentLoading1 : MonoBehaviour {

	public string bundleName;
	public static AssetBundle aBundleActual;

	private AR3dController controller;

    public LorvitraContentLoading1(string assetName)
    {
        bundleName = assetName;
    }

	// Use this for initialization
	void Awake()
	{
		controller = GetComponent<AR3dController>();
	}

	public IEnumerator Start()
	{
		
		Caching.CleanCache();
		Debug.Log(Application.dataPath+"/Resources/Models/"+bundleName+".unity3d");
		WWW www = WWW.LoadFromCacheOrDownload("file://"+Application.dataPath+"/StreamingAssets/"+bundleName+".unity3d",1);
		Debug.Log("jarfile://" + Application.dataPath + "/Resources/Models/" + bundleName + ".unity3d");
		yield return www;
		aBundleActual = www.assetBundle;

		GameObject model = www.assetBundle.LoadAsset("Model", typeof(GameObject)) as GameObject;
		GameObject obj = Instantiate(model, Vector3.zero, Quaternion.identity);

		Vector3 initScale = new Vector3(0.008f, 0.008f, 0.008f);
		controller.SetAugmentationObject(obj, initScale);

		// Unload(false) frees the bundle's data but keeps the instantiated copy in the scene.
		// aBundleActual still refers to this bundle afterwards.
		www.assetBundle.Unload(false);
		www.Dispose();
	}
}
