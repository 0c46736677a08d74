// JSON deserialize class.
using UnityEngine;


/// <summary>
/// One experience as sent by the data API. The field names must match the JSON keys for JsonUtility
/// to fill them.
/// </summary>
[System.Serializable]
public class ExpList
{
	public int id_experience;
	public bool uses_marker = false;
	public int type;
	public string name;
	public string md5;
	/// <summary>
	/// Meaning depends on the type: URL and md5 pairs for media, or alternating URL and button name
	/// for links.
	/// </summary>
	public string[] content;
	public Texture2D img;
	public string cell_image;
	public int cell_height;
	public string cell_image_md5;

	//Link xml
	public string marker_name = string.Empty;

	//Para el tipo 4 StreamingAssets
	public string title;
	public int video_width;
	public int video_height;
	public bool autoplay;

	public bool uses_detail_link;
	public string detail_link;

	public bool loop;

	public bool autoload_detail_link;

	//Para el pasado tipo 7 Alpha Video. + type 4
	public float time_to_full_screen;
	public bool rotation_video;
	//Merge alpha video type. type 4
	public bool alpha_video;
	public bool fullscreen;
}
