using UnityEngine;

/// <summary>
/// The hotspots of a 360 photo are the children of this object.
/// </summary>
public class HotSpotManager : MonoBehaviour
{
    public void SetHotSpotsColliders(bool state)
    {
        foreach (Collider hotSpotCollider in GetComponentsInChildren<Collider>(true))
        {
            hotSpotCollider.enabled = state;
        }
    }

    public void Restart()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
