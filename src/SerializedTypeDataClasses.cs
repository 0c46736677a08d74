/*
 * Builds per-type records from one ExpList entry, reading its content array by position, and
 * defines the records used for access statistics. Each constructor throws if content has fewer
 * entries than it reads or if a media URL is not an absolute URI. File names come from the last
 * URL segment.
 */
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class Serialized360Video
{
	public string md5;
	public string name;
	public string mediaUrl;
	public string fileName;
	public string marker_name = string.Empty;
	public Serialized360Video(ExpList eList)
	{
		// marker_name keeps its empty default unless the entry carries another value. A null
		// marker_name differs from string.Empty and is copied.
		if (eList.marker_name != string.Empty)
		{
			marker_name = eList.marker_name;
		}
        name = eList.name;
        mediaUrl = eList.content[0];
        md5 = eList.content[1];

		System.Uri myUri = new System.Uri(mediaUrl);
		fileName = Path.GetFileName(myUri.ToString());
    }

}

[System.Serializable]
public class Serialized360Photo
{
	public string md5;
	public string mediaName;
	public string mediaUrl;
	public string fileName;
	public string marker_name = string.Empty;
	public Serialized360Photo(ExpList eList)
	{
		if (eList.marker_name != string.Empty)
		{
			marker_name = eList.marker_name;
		}
        // mediaName is the experience name, which PhotoDownloader uses to find this entry again in
        // a later reply.
        mediaName = eList.name;
        mediaUrl = eList.content[0];
        md5 = eList.content[1];

        System.Uri myUri = new System.Uri(mediaUrl);
		fileName = Path.GetFileName(myUri.ToString());
        //For debug
        UnityEngine.Debug.Log(md5);
    }

}

[System.Serializable]
public class Serialized3D
{
	public string marker_name;
	public string name;
	public string mediaUrl;
	public string objName;
	public string md5;
	public string media3dp;
	public string posName;
	public string md53dp;

	public Serialized3D(ExpList eList)
	{
		// Needs four content entries: model URL, its MD5, a second URL and its MD5. posName is
		// taken straight from the second URL string.
		marker_name = eList.marker_name;
		name = eList.name;
		mediaUrl = eList.content[0];
		md5 = eList.content[1];
		media3dp = eList.content[2];
		md53dp = eList.content[3];

        System.Uri myUri = new System.Uri(mediaUrl);
		objName = Path.GetFileName(myUri.ToString());

		System.Uri myUri1 = new System.Uri(media3dp);
		posName = Path.GetFileName(media3dp);
	}
}

[System.Serializable]
public class SerializedStreaming
{
	public string name;
	public string marker_name;
	public string mediaUrl;

	public string linkUrl;
	public bool myautoplay;
	public bool myAutoUrl;
	public int videoWidth;
	public int videoHeight;
	public bool isLooped;
	public bool hasLink;

	public float timeToFullScreen;
	public bool isAlpha;
	//Merge alpha video. type 4
	public bool isFullscreen;

	public bool isRotated; //no mas. lo dejo para que me funcione el modelo.

    public SerializedStreaming(ExpList eList)
	{
		marker_name = eList.marker_name;
		mediaUrl = eList.content[0];        

		linkUrl = eList.detail_link;
		myautoplay = eList.autoplay;
        videoWidth = eList.video_width;
        videoHeight = eList.video_height;

        name = eList.name;
        isLooped = eList.loop;
        myAutoUrl = eList.autoload_detail_link;
        hasLink = eList.uses_detail_link;

		timeToFullScreen = eList.time_to_full_screen;
		isAlpha = eList.alpha_video;
		isFullscreen = eList.fullscreen;
		isRotated = eList.rotation_video;
		// timeToFullScreen is -1 whenever fullscreen is false, whatever time the entry sent.
		if (!isFullscreen)
        {
            timeToFullScreen = -1f;
        }
    }

}

[System.Serializable]
public class SerializedAlphaVideo
{
    public string name;
    public string marker_name;
    public string mediaUrl;

    public string linkUrl;
    public bool myautoplay;
    public bool myAutoUrl;
    public int videoWidth;
	public int videoHeight;
    public bool isLooped;
    public bool hasLink;
	public bool isRotated;

	/// <summary>
	/// Copies the same fields as SerializedStreaming except the alpha, fullscreen and time values,
	/// and reads only content[0].
	/// </summary>
	public SerializedAlphaVideo(ExpList eList)
	{
        name = eList.name;
        marker_name = eList.marker_name;
        mediaUrl = eList.content[0];

        linkUrl = eList.detail_link;
        myautoplay = eList.autoplay;
        myAutoUrl = eList.autoload_detail_link;
        videoWidth = eList.video_width;
        videoHeight = eList.video_height;
        isLooped = eList.loop;
        hasLink = eList.uses_detail_link;
        isRotated = eList.rotation_video;
    }
}

[System.Serializable]
public class SerializedLinkToWeb
{
	public string name;
    public string marker_name;
	public List<LinkList> linkList = new List<LinkList>();

	public SerializedLinkToWeb(ExpList eList)
	{
        name = eList.name;
        marker_name = eList.marker_name;
		int j = 0;
		// content holds URL and label pairs, and j equals i / 2. With five entries, i runs 0, 2, 4
		// and gives three links; the last one's label read at index 5 throws, is caught and left
		// empty, with a warning only in debug builds.
		for (int i = 0; i < eList.content.Length; i += 2)
		{
			linkList.Add(new LinkList());
			linkList[j].linkToUrl = eList.content[i];
			try
			{
				linkList[j].buttonName = eList.content[i + 1];
			}
			catch (System.Exception e)
			{
				linkList[j].buttonName = string.Empty;
				if (UnityEngine.Debug.isDebugBuild) UnityEngine.Debug.LogWarning("From SerializedLinkToUrl -> Error:\n" + e.Message);
			}
			j++;
		}
	}
}

[System.Serializable]
public class Stats
{
    public string platform;
    public List<AccessedExperience> accessList = new List<AccessedExperience>();

}

[System.Serializable]
public class AccessedExperience
{
    public int id_experience;
    public List<HotSpotStat> hotSpotList = new List<HotSpotStat>();

}

[System.Serializable]
public class OfflineExperience
{
	public List<OfflineStats> offlineStatsList = new List<OfflineStats>();
}

[System.Serializable]
public class OfflineStats
{
	public int id_experience;
	public int id_hotspot;
	public string nombre_hotspot;
	public string platform;
	public string language;
	public string country;
	public string date_access;
	public string id_device;
	/// <summary>
	/// Stamps the access with local time in yyyy-MM-dd HH:mm:sszz form, where zz is the signed hour
	/// offset such as +01. Country, device id, language and platform are read from the
	/// DataController singleton.
	/// </summary>
	public OfflineStats(int expId, int idHotspot, string nameHotspot)
	{
		date_access = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:sszz");
		country = Singleton<DataController>.Instance.selectedCountry.ToString();
		id_device = Singleton<DataController>.Instance.uniqueId;
		language = Singleton<DataController>.Instance.desiredLanguage.ToString();
		platform = Singleton<DataController>.Instance.deviceType;

		id_experience = expId;
		id_hotspot = idHotspot;
		nombre_hotspot = nameHotspot;
	}
}

[System.Serializable]
public class HotSpotStat
{
	public int id;
	public string name;
	public string access_time;

	public HotSpotStat()
	{ }

	/// <summary>
	/// access_time uses the same local-time format as OfflineStats. The parameterless constructor
	/// leaves all three fields at their defaults.
	/// </summary>
	public HotSpotStat(int hotSpotId, string hotSpotName)
	{
		id = hotSpotId;
		name = hotSpotName;
		access_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:sszz");
	}
}
