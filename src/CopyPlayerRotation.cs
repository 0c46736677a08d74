using UnityEngine;

public class CopyPlayerRotation : MonoBehaviour {
    private Transform cameraTransform;
	
	// Use this for initialization
	void Start () {
        try
        {
            cameraTransform = Camera.main.transform;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("From CopyPlayerRotation.Start -> No se encuentra la MainCamera.\n" + e.Message);
        }

        // Si no encuentra la MainCamera, busca la cámara activa que haya.
        if (cameraTransform == null)
        {
            // If there is no MainCamera, any active camera is used.
            cameraTransform = FindObjectOfType<Camera>().transform;
        }
    }

    // Update is called once per frame
    void Update () {

        float camX = cameraTransform.rotation.eulerAngles.x;

        // Euler X runs from 0 to 360, so looking up (near 360) or steeply down stops the follow.
        if (camX < 45)
        {
            // Adding 180 degrees makes the object face the camera rather than away from it.
            Vector3 targetAngles = new Vector3(0, cameraTransform.localRotation.eulerAngles.y + 180, 0);

            gameObject.transform.rotation = Quaternion.Euler(targetAngles);
        }
    }
}
