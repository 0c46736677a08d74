/*
 * Loads scenes asynchronously by name or build index. LoadArScene first runs a colour fade and
 * loads the AR scene from its callback, so Start must already have found the Fade component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour {

	private Fade fade;

	void Start ()
	{
		fade = GetComponent<Fade>();
	}
		
	public void LoadArScene()
	{
		fade.FadeToColor(LoadAREvent);
	}

	public void LoadTheScene(string sceneName)
	{
		SceneManager.LoadSceneAsync(sceneName);
	}

	public void LoadTheScene(int sceneIndex)
	{
		SceneManager.LoadSceneAsync(sceneIndex);
	}


	void LoadAREvent(){
		SceneManager.LoadSceneAsync("ArScene_01");
	}
}
