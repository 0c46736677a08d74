using UnityEngine;

public class Billboard2 : MonoBehaviour {
	public GameObject target;
	public float damping;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 dist = target.transform.position - transform.position;
		// Zeroing the height difference limits the turn to yaw.
		dist.y = 0.0f;
		Quaternion desRot = Quaternion.LookRotation(dist);
		
		// Larger damping turns faster toward the target.
		transform.rotation = Quaternion.Slerp(transform.rotation, desRot, Time.deltaTime * damping);
	}
}
