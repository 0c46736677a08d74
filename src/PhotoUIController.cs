/*
 * Switches the photo viewer's UI between a VR canvas and a gyroscope canvas, shows the gaze
 * pointer image only in VR, and loads the previous scene. Awake looks up LorvitraVrInput and
 * PhotoManager and recenters the GvrViewer. Both canvas switches end by asking PhotoManager to
 * rebuild its list, so a PhotoManager must be present.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoUIController : MonoBehaviour
{
    public GameObject vrCanvas;
    public GameObject gyroCavas;

    public Button gyroPrevButton;
    public Button gyroNextButton;

    public Button vrPrevButton;
    public Button vrNextButton;

    LorvitraVrInput vrInput;
    PhotoTeatherController sController;
    PhotoManager pManager;

    public GameObject gazeRenderer;

    private void Awake()
    {
        // Both lookups run in Awake and find only active objects in the loaded scenes.
        vrInput = FindObjectOfType<LorvitraVrInput>();
        pManager = FindObjectOfType<PhotoManager>();

        GvrViewer.Instance.Recenter();
    }


    void Start()
    {
        
    }

    public void ChangeCanvasToVR()
    {
        vrCanvas.SetActive(true);
        // gazeRenderer must have an Image component; it is fetched again on every call.
        gazeRenderer.GetComponent<Image>().enabled = true;
        
        gyroCavas.SetActive(false);

        // Called after the swap, so the new canvas is already active.
        pManager.SetList();
    }

    public void ChangeCanvasToGYRO()
    {
        gyroCavas.SetActive(true);
        gazeRenderer.GetComponent<Image>().enabled = false;

        vrCanvas.SetActive(false);

        pManager.SetList();
    }


    public void BackToArScene()
    {
        
    }

    //Called by PhotoTeatherController
    public void SetGazeRenderer(bool state)
    {
        // PhotoTeatherController passes false in gyroscope mode.
        gazeRenderer.GetComponent<Image>().enabled = state;
    }


    public void LoadPrevScene()
    {
        // The scene to return to comes from LorvitraVrInput, so that object must be in the scene.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(vrInput.previousSceneName);
    }

}
