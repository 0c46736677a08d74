/*
 * Reads the experience type saved in PlayerPrefs at scene start. For types 3 and 5 it instantiates
 * the "model" GameObject from the bundle that LoadingContent stored in its static field, then
 * applies a saved position, rotation and scale. Type 3 reads its pose from
 * FilePos.Load("positions") and places the model in world space. Type 5 reads a pose keyed by the
 * saved "ExpID", hides the markers that were not chosen, and attaches the model to the chosen one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleLoader : MonoBehaviour
{
    private GameObject miPlayer;
    private float distancePlayerZ;
    /// <summary>
    /// Assigned in the Inspector. The saved markerIndex is a position in this list, so the list
    /// order must match the indices stored with each AR pose.
    /// </summary>
    public List<GameObject> markerList = new List<GameObject>();
    private string ModelAsset = "model";
    private string arModelAsset = "model";

    // Use this for initialization
    void Start()
    {
        miPlayer = GameObject.FindGameObjectWithTag("Player");
        // Loadding Asset
        AssetBundle aBundle = LoadingContent.aBundleActual;

        // Parsing Asset

        int expType = PlayerPrefs.GetInt("ExpType");
        // Cases 1, 2, 4 and 6 load nothing in this scene and fall straight through to the unload
        // below.
        switch (expType)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                ModelInfo model = FilePos.Load("positions");

                Vector3 vPos = new Vector3(model.positions.x, model.positions.y, model.positions.z);
                // The components are copied as they are, not built from Euler angles, so the saved
                // rotation must already be a quaternion in x, y, z, w order.
                Quaternion qRot = new Quaternion(model.rotations.x, model.rotations.y, model.rotations.z, model.rotations.w);
                Debug.Log("Pos: " + vPos.x + " , " + vPos.y + " , " + vPos.z);
                Debug.Log("Rot: " + qRot.x + " , " + qRot.y + " , " + qRot.z);
                Debug.Log("Scale: " + model.scales.x + " , " + model.scales.y + " , " + model.scales.z);
                GameObject asset = aBundle.LoadAsset(ModelAsset, typeof(GameObject)) as GameObject;
                GameObject gameObjectModel = Instantiate(asset, vPos, qRot);
                // This Instantiate overload takes only position and rotation, so scale is set
                // afterwards.
                gameObjectModel.transform.localScale = new Vector3(model.scales.x, model.scales.y, model.scales.z);


                break;
            case 4:
                break;
            case 5:
                Debug.Log(PlayerPrefs.GetString("ExpID"));
                ARModelInfo ar_model = FilePos.LoadAR(PlayerPrefs.GetString("ExpID"));

                Vector3 ar_vPos = new Vector3(ar_model.positions.x, ar_model.positions.y, ar_model.positions.z);
                Quaternion ar_qRot = new Quaternion(ar_model.rotations.x, ar_model.rotations.y, ar_model.rotations.z, ar_model.rotations.w);
              
                Debug.Log("Pos: " + ar_vPos.x + " , " + ar_vPos.y + " , " + ar_vPos.z);
                Debug.Log("Rot: " + ar_qRot.x + " , " + ar_qRot.y + " , " + ar_qRot.z);
                Debug.Log("Scale: " + ar_model.scales.x + " , " + ar_model.scales.y + " , " + ar_model.scales.z);

                // Load Marker
                int markerIndex = ar_model.markerIndex;
                Debug.Log("Marcador: " + markerIndex);
                // With -1 every marker stays active. With index 1 in a list of three, markers 0
                // and 2 are deactivated and marker 1 stays on.
                if (markerIndex != -1)
                {
                    for (int i = 0; i < markerList.Count; i++)
                    {
                        if (markerIndex != i)
                        {
                            markerList[i].SetActive(false);
                        }
                    }
                }
             

                // Load Model
                GameObject ar_asset = aBundle.LoadAsset(arModelAsset, typeof(GameObject)) as GameObject;
                // The model is parented first and its values are set afterwards as local values,
                // so the saved pose is relative to the marker. Setting it before parenting would
                // keep world coordinates instead. With index -1 no marker is chosen, so the model
                // stays at the scene root and the saved pose is in world space.
                GameObject ar_gameObjectModel = Instantiate(ar_asset, Vector3.zero, Quaternion.identity);
                if (markerIndex != -1)
                {
                    ar_gameObjectModel.transform.parent = markerList[markerIndex].transform;
                }
                ar_gameObjectModel.transform.localScale = new Vector3(ar_model.scales.x, ar_model.scales.y, ar_model.scales.z);
                ar_gameObjectModel.transform.localPosition = new Vector3(ar_model.positions.x, ar_model.positions.y, ar_model.positions.z);
                ar_gameObjectModel.transform.localRotation = new Quaternion(ar_model.rotations.x, ar_model.rotations.y, ar_model.rotations.z, ar_model.rotations.w);

                break;
            case 6:
              
                break;
        }

        // Runs for every type. Passing false frees the bundle but keeps the models already
        // instantiated from it in the scene.
        aBundle.Unload(false);
    }

}
