/*
 * Holds one static flag, isIn2dVideo, readable without an instance.
 */
using UnityEngine;

public class SceneList : MonoBehaviour
{
    public static bool isIn2dVideo;
}
