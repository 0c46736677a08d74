/*
 * Keeps the object at its starting offset from the main camera, easing toward that spot every
 * frame and always turning to face the camera.
 */
using UnityEngine;

public class DampedLookAt : MonoBehaviour
{
    private Vector3 offset;
    public float damping = 1;

    private void Start()
    {
        offset = transform.position - Camera.main.transform.position;
    }

    private void LateUpdate()
    {
        Vector3 target = Camera.main.transform.position + offset;
        Vector3 desPos = Vector3.Lerp(transform.position, target, Time.deltaTime * damping);
        transform.position = desPos;
        transform.LookAt(Camera.main.transform.position);
    }
}
