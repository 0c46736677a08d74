/// <summary>
/// One web link and the label of its button.
/// </summary>
[System.Serializable]
public class LinkList
{
	public string linkToUrl;
	public string buttonName;
}
