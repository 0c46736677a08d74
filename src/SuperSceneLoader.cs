using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Switches scenes with special handling for "ArScene_03". After its first load, later visits
/// re-enable its root objects instead of loading it again, while it stays loaded.
/// </summary>
public class SuperSceneLoader : Singleton<SuperSceneLoader>
{

    public bool isCatchoomLoaded = false;
    public Scene prevScene;
    public Scene nextScene;
    public Scene catchoomScene;

    public IEnumerator LoadNextScene(string scene)
    {
        // Hides the canvas and starts the load a quarter second later. Nothing waits for the load
        // to finish.
        FindObjectOfType<Canvas>().enabled = false;

        yield return new WaitForSeconds(.25f);

        SceneManager.LoadSceneAsync(scene);
    }

    /// <summary>
    /// onComplete runs only after the target scene reports loaded and the canvas is shown again.
    /// </summary>
    public IEnumerator LoadNextScene(string scene, System.Action onComplete)
    {
        yield return new WaitForSeconds(.5f);

        prevScene = SceneManager.GetActiveScene();
        FindObjectOfType<Canvas>().enabled = false;
        // The old AudioListener is disabled before the next scene's listener appears, because
        // Unity expects one active listener.
        FindObjectOfType<AudioListener>().enabled = false;
        Debug.Log("Next scene: " + scene);
        Debug.Log("Prev scene: " + prevScene.name);

        yield return new WaitForSeconds(.5f);

        if (scene != "ArScene_03" && prevScene.name != "ArScene_03")
        {
            SceneManager.LoadSceneAsync(scene);
            // The scene is looked up once loading has started, then isLoaded is polled every
            // frame.
            nextScene = SceneManager.GetSceneByName(scene);

            while (!nextScene.isLoaded)
            {
                Debug.Log("Loading...");
                yield return null;
            }
        }
        else if (scene != "ArScene_03" && prevScene.name == "ArScene_03")
        {
            FindObjectOfType<Camera>().enabled = true;
            // Loaded beside ArScene_03, which stays loaded so that its root objects are hidden
            // below and shown again on a later visit; the new scene becomes the active one.
            SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            nextScene = SceneManager.GetSceneByName(scene);

            while (!nextScene.isLoaded)
            {
                yield return null;
            }
            SceneManager.SetActiveScene(nextScene);
        }
        else if (scene == "ArScene_03" && prevScene.name != "ArScene_03")
        {
            //if catchoom scene never was loaded, or a single-mode load has unloaded it since, load it
            if (!isCatchoomLoaded || !SceneManager.GetSceneByName(scene).isLoaded)
            {
                Debug.Log("Loading new catchoom scene.");
                SceneManager.LoadSceneAsync(scene);
                nextScene = SceneManager.GetSceneByName(scene);

                while (!nextScene.isLoaded)
                {
                    yield return null;
                }

                // Set only after the first full load, so later visits take the branch that
                // re-enables root objects.
                isCatchoomLoaded = true;
            }
            //else just enable its root objects
            else
            {
                nextScene = SceneManager.GetSceneByName(scene);

                Debug.Log(scene);
                Debug.Log(nextScene.name);
                GameObject[] rootObjects = nextScene.GetRootGameObjects();

                foreach (GameObject go in rootObjects)
                {
                    go.SetActive(true);
                }
                // The scene left for it was loaded beside it and goes now.
                SceneManager.UnloadSceneAsync(prevScene);

                yield return new WaitForEndOfFrame();
            }

            nextScene = SceneManager.GetSceneByName(scene);
            FindObjectOfType<Camera>().enabled = true;
        }

        yield return new WaitForEndOfFrame();

        // After leaving ArScene_03, every root object except CraftARSDK is deactivated, so that
        // object stays active.
        if (prevScene.name != "ArScene_03")
        {
        }
        else
        {
            GameObject[] rootObjects = SceneManager.GetSceneByName("ArScene_03").GetRootGameObjects();

            foreach (GameObject go in rootObjects)
            {
                if (go.name != "CraftARSDK")
                {
                    go.SetActive(false);
                }
            }
        }

        // Only "360PhotoTeather" calls ChangeEvent(true). Other scenes call ChangeEvent(false)
        // only while GazeInputModule is enabled.
        if (scene == "360PhotoTeather")
        {
            FindObjectOfType<EventSystemController>().ChangeEvent(true);
        }
        else
        {
            if (FindObjectOfType<GazeInputModule>().enabled)
            {
                FindObjectOfType<EventSystemController>().ChangeEvent(false);
            }
        }
     
        FindObjectOfType<Canvas>().enabled = true;
        onComplete();
        Debug.Log("Me breakeo tio");
    }

}
