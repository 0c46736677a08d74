using UnityEngine;

public class ArModeController : MonoBehaviour
{
    /// <summary>
    /// Set while the photo tutorial is open.
    /// </summary>
    public static bool disable;
}
