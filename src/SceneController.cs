/*
 * Abstract base for scene controllers that switch between gyroscope and cardboard video modes.
 */
using UnityEngine;

public abstract class SceneController : MonoBehaviour
{
    public enum VideoMode
    {
        Gyroscope, Cardboard
    }

    public abstract void ToggleVideoMode();
}
