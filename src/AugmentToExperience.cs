/*
 * Starts an experience by storing its serialized data in the shared DataController and then
 * loading a scene behind a fade. ChangeToExperience picks the scene name and passes MyLoadScene to
 * Fade.FadeToColor, so the load begins only once the screen is fully covered. With a marker id
 * set, any type leads to the AR scene. Without one, only 360 photos and videos load their own
 * loading scenes, while streaming video and 3D objects only have their data stored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AugmentToExperience : MonoBehaviour {

    public string markerId;

    public enum ExpType
    {
        NONE,
        Photo360,
        Video360,
        VideoStreaming,
        Object3dAR
    }
    public ExpType expType;
    public string mediaUrl;
    public Serialized360Photo s360Photo;
    public Serialized3D sObject;
    public Serialized360Video s360Video;
    public SerializedStreaming sStrVideo;
    public Fade fade;
    private string sceneName;

    public void ChangeToExperience()
    {
        // The Fade is looked up on every call, replacing any value assigned in the Inspector.
        fade = FindObjectOfType<Fade>();

        // Only an empty markerId takes the non-AR branch, because a null markerId is not equal to
        // string.Empty and so goes down the AR path.
        if (markerId != string.Empty)
        {
            Singleton<DataController>.Instance.activeMarkerId = markerId;
            switch (expType)
            {
                case ExpType.Photo360:
                    Singleton<DataController>.Instance.activePhoto360 = s360Photo;
                    break;
                case ExpType.Video360:
                    Singleton<DataController>.Instance.activeVideo360 = s360Video;
                    break;
                case ExpType.VideoStreaming:
                    Singleton<DataController>.Instance.activeStrVideo = sStrVideo;
                    break;
                case ExpType.Object3dAR:
                    Singleton<DataController>.Instance.active3dObj = sObject;
                    break;
                default:
                    Debug.Log("Tipo no reconocido.");
                    break;
            }

            // This is set after the switch, so even an unrecognised type, which only logs, still
            // loads the AR scene.
            sceneName = "ArScene_01";

            fade.FadeToColor(MyLoadScene);
        }
        else
        {
            switch (expType)
            {
                case ExpType.Photo360:
                    sceneName = "PhotoLoading";
                    Singleton<DataController>.Instance.activePhoto360 = s360Photo;
                    fade.FadeToColor(MyLoadScene);
                    break;
                case ExpType.Video360:
                    Singleton<DataController>.Instance.activeVideo360 = s360Video;
                    sceneName = "VideoLoading";
                    fade.FadeToColor(MyLoadScene);
                    break;
                case ExpType.VideoStreaming:
                    Singleton<DataController>.Instance.activeStrVideo = sStrVideo;
                    break;
                case ExpType.Object3dAR:
                    Singleton<DataController>.Instance.active3dObj = sObject;
                    break;
                default:
                    Debug.Log("Tipo no reconocido.");
                    break;
            }
        }
    }

    /// <summary>
    /// This reads sceneName when the fade finishes, so sceneName has to be assigned before
    /// FadeToColor is called.
    /// </summary>
    private void MyLoadScene()
    {
        SceneManager.LoadSceneAsync(sceneName);
    }
}
