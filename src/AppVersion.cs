/*
 * Parses a version string of three dot-separated integers into productId, updateId and buildId.
 * When the check fails, a warning is logged and all three stay 0.
 */
using UnityEngine;

[System.Serializable]
public class AppVersion
{
	public int productId;
	public int updateId;
	public int buildId;
	string[] substring;

	public AppVersion(string rawVersion)
	{
		// CheckIfCorrectVersion fills substring as a side effect, so it must run before the parses
		// below. For "2.5.17" it yields 2, 5 and 17.
		if (CheckIfCorrectVersion(rawVersion))
		{
			productId = int.Parse(substring[0]);
			updateId = int.Parse(substring[1]);
			buildId = int.Parse(substring[2]);
		}
	}

	bool CheckIfCorrectVersion(string rawString)
	{
		try
		{
			// A null input throws here and is caught, so the check returns false.
			substring = rawString.Split('.');
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("From " + this.GetType() + ".CheckIfCorrectVersion -> Formato de la version equivocado: " + rawString + "\nDeben ser tres números separados por puntos\n" + e.Message);
			return false;
		}

		if (substring.Length != 3)
		{
			Debug.LogWarning("From " + this.GetType() + ".CheckIfCorrectVersion -> Formato de la version equivocado. Deben ser tres números separados por puntos. Tiene " + substring.Length);
			return false;
		}

		try
		{
			for (int i = 0; i < substring.Length; i++)
			{
				int.Parse(substring[i]);
			}
		}
		catch (System.Exception)
		{
			Debug.LogWarning("From " + this.GetType() + ".CheckIfCorrectVersion -> Formato de la version equivocado. Deben ser tres números separados por puntos. " + rawString);
			return false;
		}
		

		return true;
	}
}
