using UnityEngine;

public class scr_CamRotate : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Turns 5 degrees per second around world up, independent of frame rate.
		transform.Rotate (Vector3.up * Time.deltaTime * 5f, Space.World);
	}
}
