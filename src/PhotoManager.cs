using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the textures of the active 360 photo and shows the first on the photo sphere's renderer.
/// </summary>
public class PhotoManager : MonoBehaviour
{
    public List<Texture> photoList = new List<Texture>();

    public void SetList()
    {
        if (photoList.Count > 0)
        {
            GetComponent<Renderer>().material.mainTexture = photoList[0];
        }
    }
}
