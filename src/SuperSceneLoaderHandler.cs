/*
 * Handles scene-change requests from the UI. Any scene except "ArScene_01" goes straight to the
 * SuperSceneLoader singleton's one-argument LoadNextScene coroutine. For "ArScene_01" it first
 * requests the Android camera permission, then storage write permission, and initializes Vuforia
 * if it has not started. Only then does it begin the load. If either permission is denied, it logs
 * the result and stays in the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SuperSceneLoaderHandler : MonoBehaviour
{


    public void LoadNextScene(string sceneName)
    {
        Debug.Log("El nombre de la escena es: " + sceneName);

        if (sceneName.Equals("ArScene_01"))
        {
            Debug.Log("Cargando escena ArScene_01");
            // Storage is requested only after the camera is granted, so a denied camera never
            // leads to the storage request.
            AndroidRuntimePermissions.Permission cameraPermissionResult = AndroidRuntimePermissions.RequestPermission("android.permission.CAMERA");

            if (cameraPermissionResult == AndroidRuntimePermissions.Permission.Granted)
            {
                Debug.Log("We have permission to access camera!");
                AndroidRuntimePermissions.Permission storagePermissionResult = AndroidRuntimePermissions.RequestPermission("android.permission.WRITE_EXTERNAL_STORAGE");

                if (storagePermissionResult == AndroidRuntimePermissions.Permission.Granted)
                {
                    Debug.Log("We have permission to access external storage!");
                    Debug.Log("Vuforia state: " + Vuforia.VuforiaRuntime.Instance.HasInitialized);
                    if (!Vuforia.VuforiaRuntime.Instance.HasInitialized)
                    {
                        Debug.Log("Se inicializa vuforia en Runtime");
                        Vuforia.VuforiaRuntime.Instance.InitVuforia();
                    }
                    StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene(sceneName));
                }
                else
                {
                    Debug.Log("Permission storage state: " + storagePermissionResult);
                }
            }
            else
            {
                Debug.Log("Permission camera state: " + cameraPermissionResult);
            }

        }
        else
        {
            Debug.Log("Cargando otra escena: " + sceneName);
            StartCoroutine(Singleton<SuperSceneLoader>.Instance.LoadNextScene(sceneName));
        }
    }


}
