using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class AssetManager
{
    private string wPath = string.Empty;
    private double days;
    private string dateFormat = "dd-MM-yyyy HH:mm:ss";

    /// <summary>
    /// This reads its settings from the DataController singleton, which must already exist.
    /// </summary>
    public AssetManager()
    {
        wPath = Singleton<DataController>.Instance.writePath;
        days = Singleton<DataController>.Instance.daysToDie;
        dateFormat = Singleton<DataController>.Instance.dateFormat;
    }

    /// <summary>
    /// Actualiza un asset con la fecha de cuando se accedió a ella.
    /// </summary>
    /// En las build del proyecto, si esta función no se llama, Unity no guarda las keys de PlayerPrefs, lo cual impide el correcto funcionamiento de la aplicación.
    /// <param name="assetName">Nombre del asset</param>
    /// <param name="lastSeen">Fecha de cuando se accedió a la asset en formato String ("yyyy-MM-ddTHH:mm:ss.ssss")</param>
    public void UpdateAssetAccess(string assetName, string lastSeen)
    {
        PlayerPrefs.SetString(assetName, lastSeen);
        PlayerPrefs.Save();
        if (Debug.isDebugBuild) Debug.Log("From AssetManager.UpdateAssetAccess -> " + assetName + " visto por última vez: " + PlayerPrefs.GetString(assetName));
    }

    /// <summary>
    /// Recorre las assets guardadas para comprobar fechas.
    /// </summary>
    public void CheckForAssets()
    {
        DirectoryInfo dir = new DirectoryInfo(wPath);
        // Unity .meta files are excluded so they are never checked or deleted.
        var fileList = from file in dir.GetFiles("*.*")
                       where !string.Equals(file.Extension, ".meta", StringComparison.OrdinalIgnoreCase)
                       select file;
        // Files with no PlayerPrefs key are never deleted.
        for (int i = 0; i <= fileList.Count() - 1; i++)
        {
            CheckAssetDuration(fileList.ElementAt(i).Name);
        }
    }

    /// <summary>
    /// Comprueba si una asset cacheada ha caducado. Si lo ha hecho, borra los datos.
    /// </summary>
    /// <param name="assetName">Nombre de la asset a comprobar</param> 
    private void CheckAssetDuration(string assetName)
    {
        if (PlayerPrefs.HasKey(assetName))
        {
            DateTime lastSeen;
            // If parsing fails, lastSeen stays DateTime.MinValue, so the asset counts as expired
            // at once.
            DateTime.TryParse(PlayerPrefs.GetString(assetName), out lastSeen);

            lastSeen = lastSeen.AddDays(days);
            // For example, last seen on the 1st with days = 7 means deletion on any check from the
            // 8th on.
            if (DateTime.Compare(lastSeen, DateTime.Today.ToUniversalTime()) <= 0)
            {
                if (Debug.isDebugBuild) Debug.Log("From AssetManager.CheckAssetDuration -> El asset " + assetName + " ha caducado el día: " + lastSeen.Date.Day + ". Borrando Asset.");
                PlayerPrefs.DeleteKey(assetName);
                PlayerPrefs.Save();
                // The path is joined by plain concatenation, so wPath must end with a separator.
                File.Delete(wPath + assetName);
            }
        }
    }
}
