using UnityEngine;

public class scr_wheels : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Turns 25 degrees per second around the world forward axis, independent of frame rate.
		transform.Rotate (Vector3.forward * Time.deltaTime * 25, Space.World);
	}
}
