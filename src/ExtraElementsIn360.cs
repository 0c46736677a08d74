/*
 * Groups scene objects shown with a 360 view into common, gyroscope-only and Cardboard-only lists,
 * and switches them on or off for the current SceneController.VideoMode. The container's HideAll
 * hides every list of every entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ExtraElementsIn360
{
	public List<ExtraContentIn360> extraElementList = new List<ExtraContentIn360>();

	public void HideAll()
	{
		extraElementList.ForEach(x => x.HideAll());
	}
}

[System.Serializable]
public class ExtraContentIn360
{
	public int id;
	public string name = string.Empty;
	public List<GameObject> commonElementList = new List<GameObject>();
	public List<GameObject> gyroElementList = new List<GameObject>();
	public List<GameObject> cardboardElementList = new List<GameObject>();

	/// <summary>
	/// Cardboard turns on common and Cardboard objects and turns gyroscope ones off. Gyroscope does
	/// the reverse for the two mode lists. Any other mode logs a warning and hides all three lists.
	/// </summary>
	public void UpdateElements(SceneController.VideoMode videoMode)
	{
		if (videoMode == SceneController.VideoMode.Cardboard)
		{
			commonElementList.ForEach(x => x.SetActive(true));
			gyroElementList.ForEach(x => x.SetActive(false));
			cardboardElementList.ForEach(x => x.SetActive(true));

		}
		else if (videoMode == SceneController.VideoMode.Gyroscope)
		{
			commonElementList.ForEach(x => x.SetActive(true));
			gyroElementList.ForEach(x => x.SetActive(true));
			cardboardElementList.ForEach(x => x.SetActive(false));
		}
		else
		{
			Debug.LogWarning("From PhotoExtraContent.UpdateElements -> Error. Modo de visualización no reconocido: " + videoMode);
			gyroElementList.ForEach(x => x.SetActive(false));
			cardboardElementList.ForEach(x => x.SetActive(false));
			commonElementList.ForEach(x => x.SetActive(false));
		}
	}

	public void HideAll()
	{
		commonElementList.ForEach(x => x.SetActive(false));
		gyroElementList.ForEach(x => x.SetActive(false));
		cardboardElementList.ForEach(x => x.SetActive(false));
	}
}
