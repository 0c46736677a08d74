/*
 * Reloads the scene that was active at Start whenever ResearchMarker is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlainUIEvents : MonoBehaviour
{
    Scene scene;

    // Use this for initialization
    void Start()
    {
        scene = SceneManager.GetActiveScene();
    }

    public void ResearchMarker()
    {
        SceneManager.LoadScene(scene.name);
    }

}
