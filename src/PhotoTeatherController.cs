/*
 * Sets up a 360-photo viewer and switches it between gyroscope and Cardboard modes. Start finds
 * the UI controller, the photo manager, the pinch zoom and an optional UiContentManager, and
 * caches every HotSpotManager it finds. It then sets the canvases and VR mode for the inspector's
 * videoMode and refreshes the extra content. ToggleVideoMode flips the mode, restarts one hotspot
 * manager, swaps canvases and VR state, and turns hotspot colliders off in Cardboard and on in
 * gyroscope. Outside Cardboard mode, Update turns touches on colliders tagged "Button" into button
 * clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoTeatherController : SceneController
{
    public GvrViewer vrController;
    PhotoManager photoController;
    PhotoUIController uiController;
    PinchZoom pZoom;

    [Header("Dynamic Content")]
    UiContentManager cManager;

    public VideoMode videoMode;
    /// <summary>
    /// Filled once in Start, so hotspot managers created later are not toggled.
    /// </summary>
    List<HotSpotManager> hotSpotList = new List<HotSpotManager>();

    void Update()
    {
        // Touch-to-click handling runs only in modes other than Cardboard.
        if (videoMode == VideoMode.Cardboard)
        {
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            // Only touches that begin this frame count, so a finger held down clicks once.
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);

                // Only the nearest collider on the ray is hit, so a "Button" collider behind
                // another object is not reached.
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag == "Button")
                    {
                        // Objects tagged "Button" must carry a UI Button component, or this line
                        // throws.
                        hit.transform.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    }
                }
            }
        }
    }

    void Start()
    {
        uiController = FindObjectOfType<PhotoUIController>();
        photoController = FindObjectOfType<PhotoManager>();
        pZoom = GetComponent<PinchZoom>();

        // When the component is missing, GetComponent returns null instead of throwing, and the
        // check on cManager below handles that case.
        try
        {
            cManager = GetComponent<UiContentManager>();
        }
        catch (System.Exception ex)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("From PhotoTeatherController.Start -> No se ha encontrado el componente UiContentManager\n" + ex.Message);
            }
        }

        // FindObjectsOfType finds active objects only.
        var hotSpotManagers = FindObjectsOfType<HotSpotManager>();
        Debug.Log(hotSpotManagers.Length);
        hotSpotList.Clear();
        for (int i = 0; i < hotSpotManagers.Length; i++)
        {
            hotSpotList.Add(hotSpotManagers[i]);
        }

        //Once the photo is initiated, we start preparing the UI
        //GYROSCOPIC MODE:
        if (videoMode == VideoMode.Gyroscope)
        {
            // This branch sets the canvases directly instead of calling ChangeCanvasToGYRO, so
            // PhotoManager.SetList runs here only in Cardboard mode.
            uiController.gyroCavas.SetActive(true);
            uiController.vrCanvas.SetActive(false);
            uiController.SetGazeRenderer(false);
            vrController.VRModeEnabled = false;
        }
        //CARDBOARD MODE:
        else
        {
            uiController.ChangeCanvasToVR();
            vrController.VRModeEnabled = true;
        }

        if (cManager != null)
        {
            Debug.Log("++++++++++++++++++++++++++++++++");
            cManager.UpdateExtraContent(videoMode);
        }
        else
        {
            Debug.Log("-------------------------------");
        }
    }

    public override void ToggleVideoMode()
    {
        //Restart the hotspot system
        HotSpotManager hManager = FindObjectOfType<HotSpotManager>();
        // FindObjectOfType returns a single HotSpotManager, so only one is restarted even when
        // hotSpotList holds several.
        if (hManager != null)
        {
            hManager.Restart();
        }

        //CARDBOARD MODE:
        if (videoMode == VideoMode.Gyroscope)
        {
            //Swap to Cardboard mode
            videoMode = VideoMode.Cardboard;
            vrController.VRModeEnabled = true;
            uiController.ChangeCanvasToVR();

            //Disable HotSpot's Interaction
            hotSpotList.ForEach(x => {
                x.SetHotSpotsColliders(false);
            });

        }
        //MOBILE MODE
        else
        {
            //Swap to Gyroscope mode
            pZoom.ResetZoom();

            videoMode = VideoMode.Gyroscope;
            vrController.VRModeEnabled = false;
            uiController.ChangeCanvasToGYRO();

            //Enable HotSpot's Interaction
            hotSpotList.ForEach(x => {
                x.SetHotSpotsColliders(true);
            });
        }

        if (cManager != null)
        {
            // Runs after videoMode has changed, so the extra content gets the new mode.
            cManager.UpdateExtraContent(videoMode);
        }
    }
}
