using UnityEngine;

public class AR3dController : MonoBehaviour
{
    /// <summary>
    /// The object is held under this one, at its origin, with the given scale.
    /// </summary>
    public void SetAugmentationObject(GameObject obj, Vector3 initScale)
    {
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = initScale;
    }
}
