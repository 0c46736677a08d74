/*
 * Stores three float components in a serializable class that a Unity Vector3 can fill.
 */
using UnityEngine;

[System.Serializable]
public class ACVector3
{
    public ACVector3(float vX, float vY, float vZ)
    {
        x = vX;
        y = vY;
        z = vZ;
    }

    /// <summary>
    /// Overwrites this object's fields with the given vector's components.
    /// </summary>
    public void ToVector3Serializable(Vector3 v3)
    {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }

    public float x;
    public float y;
    public float z;
}
