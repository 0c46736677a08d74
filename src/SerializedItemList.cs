/*
 * Root of the JSON reply that PhotoDownloader parses with JsonUtility.
 */
using System.Collections.Generic;

// Base Class
[System.Serializable]
public class SerializedItemList
{
	public List<ExpList> experiences;
	public Config configuration;
	public Result result;
	public Version version;
}
