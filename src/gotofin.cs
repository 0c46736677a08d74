using UnityEngine;
using UnityEngine.SceneManagement;
using RenderHeads.Media.AVProVideo;

/// <summary>
/// Component whose Start is empty, so attaching it does nothing.
/// </summary>
public class gotofin : MonoBehaviour {

	void Start () {
		
	}
	

}
