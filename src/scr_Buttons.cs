using UnityEngine;
using UnityEngine.SceneManagement;

public class scr_Buttons : MonoBehaviour {

	
	/// <summary>
	/// Loads a scene by build index, replacing every scene currently loaded.
	/// </summary>
	public void changeScene(int sceneIndex){
		SceneManager.LoadScene (sceneIndex);
	}
}
