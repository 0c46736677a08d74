/*
 * Holds the server's update notice and checks that its store link suits this device.
 */
using UnityEngine;

[System.Serializable]
public class Version
{
	public bool update_version;
	public string app_version;
	public string link_to_store = string.Empty;
	public string device_type = string.Empty;

	public bool? CheckIfCorrectLink()
	{
		bool? correctLink = null;
		if (update_version && string.IsNullOrEmpty(link_to_store))
		{
			Debug.LogWarning("From SerializedVersion.CheckIfCorrectLink -> Link no enviado cuando hay actualizaciones pendientes.");
		}
		else if (!string.IsNullOrEmpty(link_to_store) && update_version)
		{
			if (device_type != Singleton<DataController>.Instance.deviceType)
			{
				Debug.LogWarning("From SerializedVersion.CheckIfCorrectLink -> Link no peretenece a este dispositivo: " + device_type);
				correctLink = false;
			}
			else if (device_type == "android")
			{
				correctLink = link_to_store.Contains("market://");
			}
			else if (device_type == "ios")
			{
				correctLink = link_to_store.Contains("itms-apps://");
			}
			else if (!string.IsNullOrEmpty(device_type))
			{
				Debug.LogWarning("From SerializedVersion.CheckIfCorrectLink -> Tipo de dispositivo no reconocido: " + device_type);
			}
			else
			{
				Debug.LogWarning("From SerializedVersion.CheckIfCorrectLink -> Tipo de dispositivo no enviado.");
			}
		}
		else if (Debug.isDebugBuild)
		{
			Debug.Log("From SerializedVersion.CheckIfCorrectLink -> No hay actualizaciones pendientes.");
		}

		return correctLink;
	}
}
