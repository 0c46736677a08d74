using UnityEngine;
using UnityEngine.UI;

public class LorvitraVrInput : MonoBehaviour, IGvrGazeResponder
{
    public string previousSceneName;
    public GameObject vrCanvas, gyroCanvas;
    private SceneController sController;
    public GameObject reticle;
    [HideInInspector]
    public bool moving;
    private float movingTime;
    public float timeToTriggerActions = 0.02f;
    private Image reticleImage;
    private Coroutine gazeAction;

    // Use this for initialization
    private void Start()
    {
        sController = GetComponent<SceneController>();
        reticleImage = reticle.GetComponent<Image>();
        // The back target is replaced only when an earlier scene was recorded.
        if(Singleton<DataController>.Instance.lastScene != string.Empty)
        {
            previousSceneName = Singleton<DataController>.Instance.lastScene;
        }
        //// Aquí no se necesita activar el GvrEventSystem porque ya viene activado por defecto desde el prefab del GvrMain
        moving = false;
        movingTime = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        if (moving)
        {
            // The reticle fills from 0 to 1 over timeToTriggerActions. At 0.02 s that is about one
            // frame, and Image clamps values above 1.
            reticleImage.fillAmount = (Time.timeSinceLevelLoad - movingTime) / timeToTriggerActions;
        }
    }

    public void StartToggleVRMode()
    {
        moving = true;
        movingTime = Time.timeSinceLevelLoad;
        gazeAction = StartCoroutine(ToggleVrModeRoutine());
    }

    public void StartBackToScene()
    {
        moving = true;
        movingTime = Time.timeSinceLevelLoad;
        gazeAction = StartCoroutine(BackToSceneRoutine());
    }

    public void Stop()
    {
        moving = false;
        // The action waiting for the gaze delay is dropped, and the reticle reset to full.
        if (gazeAction != null) StopCoroutine(gazeAction);
        reticleImage.fillAmount = 1.0f;
    }
    
    public void StartGaze()
    {
        moving = true;
        movingTime = Time.timeSinceLevelLoad;
    }

    private System.Collections.IEnumerator ToggleVrModeRoutine()
    {
        // The action runs once the gaze delay has passed.
        yield return new WaitForSeconds(timeToTriggerActions);
        sController.ToggleVideoMode();
    }

    private System.Collections.IEnumerator BackToSceneRoutine()
    {
        yield return new WaitForSeconds(timeToTriggerActions);
        // Going back loads the scene recorded at Start.
        StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene(previousSceneName));
    }

    public void OnGazeEnter() { }

    public void OnGazeExit() { }

    public void OnGazeTrigger() { }
}
