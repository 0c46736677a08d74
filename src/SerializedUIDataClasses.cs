/*
 * Holds menu data and list-cell items built from ExpList entries. Constructors copy only the image
 * URL and a title or name, and leave each image texture unset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializedMenu
{
    public ExpList menu1List;
    public List<ExpList> menu2List;
}

[System.Serializable]
public class SerializedUiItem
{
    public string title;
    public int type;
    public string imgUrl;
    public Texture2D image;
    public int cell_height;
    public bool isInteractable;

    //Serializes Item from eList
    public SerializedUiItem(ExpList eList)
    {
        // Reads title, not name, plus cell_image and cell_height. type and isInteractable keep
        // their defaults, 0 and false.
        imgUrl = eList.cell_image;
        title = eList.title;
		cell_height = eList.cell_height;
    }
}

[System.Serializable]
public class SerializedImmerse
{
    public string imgUrl;
    public Texture2D image;
    public string name;

    //Serializes Item from eList
    public SerializedImmerse(ExpList eList)
    {
        imgUrl = eList.cell_image;
        name = eList.name;
    }
}

[System.Serializable]
public class SerializedAugment
{
    public string imgUrl;
    public Texture2D image;
    public string name;

    //Serializes Item from eList
    public SerializedAugment(ExpList eList)
    {
        imgUrl = eList.cell_image;
        name = eList.name;
    }
}
