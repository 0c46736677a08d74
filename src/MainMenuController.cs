/*
 * Start records this scene as DataController's last scene and fades in through the Fade component
 * on the same object; the other methods set the UI state or load the AR scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {

    public string arSceneName;
	public Animator anim;

	public Image fadeImage; 
	private Fade fade;

    // Use this for initialization
    public void Start()
	{
		Singleton<DataController>.Instance.lastScene = SceneManager.GetActiveScene().name;
		fade = GetComponent<Fade>();
		fade.FadeToAlpha ();

	}
		
	public void ChangeState(int state)
	{
        // The int must match a DataController.UiState value, because casting an int to an enum
        // accepts any number without checking it.
        Singleton<DataController>.Instance.uiState = (DataController.UiState)state;
	}

	public void LoadArScene()
	{
		SceneManager.LoadSceneAsync(arSceneName);
	}
}
