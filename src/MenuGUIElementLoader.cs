/*
 * Fills the experience scroll view with one new row for each entry in DataController's experience
 * list when the object wakes. Each row uses a short or long prefab, chosen by the entry's cell
 * height. The row's AugmentToExperience gets the entry's data and marker according to its type,
 * and the row also gets its title and thumbnail. The summed row heights then set the container's
 * height.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MenuGUIElementLoader : MonoBehaviour {

	public Image augmentImage;
	public RectTransform longUiItem, shortUiItem, mainMenuContainer, photo360Container, video360Container, augmentContainer;	//Which panel to load.
	public Image augmentImg;
	public float spacing;
	public List<SerializedUiItem> uiItemList = new List<SerializedUiItem>();
	public List<SerializedUiItem> photoItemList = new List<SerializedUiItem>();
	public List<SerializedUiItem> videoItemList = new List<SerializedUiItem>();
	public List<ExpList> augmentUiList = new List<ExpList>();
	private float totalHeigth;
    private void Awake()
    {
        // This reads expList in Awake, so DataController must already hold the experience list,
        // with each entry's img texture set.
        SetUiItemsInScrollView(Singleton<DataController>.Instance.expList, augmentContainer, spacing);
        Singleton<DataController>.Instance.activeMarkerId = string.Empty;
		// Only an active container with two or more experiences gets a slide count, which is the
		// count minus one: 5 experiences give SetItemNum(4).
		if (augmentContainer.gameObject.activeInHierarchy && Singleton<DataController>.Instance.expList.Count > 1)
        {
			augmentContainer.GetComponentInParent<ScrollSlideBar>().SetItemNum(Singleton<DataController>.Instance.expList.Count-1);
        }
        if (Singleton<DataController>.Instance.config.augmentImg != null)
        {
            Debug.Log("Cambiando la imagen de AugmentMenu");
        }
    }

    public void SetUiItemsInScrollView(List<ExpList> itemList, RectTransform scrollContainer, float itemSpacing)
	{
		totalHeigth = 0;
		Rect containerSize = scrollContainer.rect;
		scrollContainer.GetComponent<VerticalLayoutGroup>().spacing = itemSpacing;

		for (int i = 0; i < itemList.Count; i++)
		{

			// This defaults to the short prefab, so a height of 0 or an unknown value is logged
			// and still builds a short row.
			RectTransform selectedItem = shortUiItem;
			switch (itemList[i].cell_height)
			{
				case 0:
					Debug.Log("Error in cell height.");
					break;
				case 1:
					selectedItem = shortUiItem;
					break;
				case 2:
					selectedItem = longUiItem;
					break;
				default:
					Debug.Log("Unknow height: " + itemList[i].cell_height);
					break;
			}

			RectTransform arObject = Instantiate(selectedItem, Vector3.zero, Quaternion.identity, scrollContainer);
			AugmentToExperience expCmp = arObject.GetComponent<AugmentToExperience>();

			//Check experience type:
			switch (itemList[i].type)
			{
				case 0:
					//Experiencia invitame o info de la app.
					break;
				case 1:
					expCmp.s360Photo = new Serialized360Photo(itemList[i]);
					expCmp.expType = AugmentToExperience.ExpType.Photo360;
					// markerId is replaced only when the entry names a marker; otherwise the
					// prefab's own value stays.
					if (expCmp.s360Photo.marker_name != string.Empty)
					{
						expCmp.markerId = expCmp.s360Photo.marker_name;
					}
					break;
				case 2:
					expCmp.s360Video = new Serialized360Video(itemList[i]);
					expCmp.expType = AugmentToExperience.ExpType.Video360;
					if (expCmp.s360Video.marker_name != string.Empty)
					{
						expCmp.markerId = expCmp.s360Video.marker_name;
					}
					break;
				case 3:
					expCmp.sStrVideo = new SerializedStreaming(itemList[i]);
					expCmp.expType = AugmentToExperience.ExpType.VideoStreaming;
					if (expCmp.sStrVideo.marker_name != string.Empty)
					{
						expCmp.markerId = expCmp.sStrVideo.marker_name;
					}
					break;
				case 4:
					expCmp.sObject = new Serialized3D(itemList[i]);
					expCmp.expType = AugmentToExperience.ExpType.Object3dAR;
					if (expCmp.sObject.marker_name != string.Empty)
					{
						expCmp.markerId = expCmp.sObject.marker_name;
					}
					break;
				default:
					break;
			}

			//Set texts.
			arObject.GetComponentInChildren<Text>().text = itemList[i].title;
			// The button is made interactable again before the type check, which turns it off only
			// for type 0 rows.
			arObject.GetComponentInChildren<Button>().interactable = true;

			if (itemList[i].type == 0)
			{
				arObject.GetComponentInChildren<Button>().interactable = false;
				arObject.GetComponentInChildren<Text>().gameObject.transform.parent.gameObject.SetActive(false);
				// Type 0 rows need children at Image/HasContent and Image/SeeTogether; Find
				// returns null without them and SetActive then throws.
				arObject.Find("Image/HasContent").gameObject.SetActive(false);
				arObject.Find("Image/SeeTogether").gameObject.SetActive(true);
			}
			// img must be non-null, because the sprite spans the whole texture with a centred
			// pivot.
			arObject.GetComponentInChildren<Image>().sprite = Sprite.Create(itemList[i].img, new Rect(0, 0, itemList[i].img.width, itemList[i].img.height), new Vector2(0.5f, 0.5f));
			// Heights build up as a negative sum, and the spacing is added after every row, the
			// last one included. Rows 100 and 200 tall with spacing 10 give -320.
			totalHeigth -= arObject.rect.height + itemSpacing;
		}
		//Dimensiones del panel scrolleable
		scrollContainer.sizeDelta = new Vector2(scrollContainer.rect.width, -1 * totalHeigth);
	}
}
