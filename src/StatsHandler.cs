/*
 * Reports hotspot visits to a stats server and keeps in PlayerPrefs the visits that could not be
 * sent, so they can be resent later. A visit enters through SendOnlineStats. If the POST fails, or
 * the server's reply is rejected, the visit is appended to offlineExperience and the whole list is
 * stored as JSON under PendingStats, with HasPendingStats set to 1. On start, a non-empty queue
 * flagged as pending is loaded back into offlineExperience and, after a successful ping, posted to
 * the offline stats URL. A confirmed offline send deletes both keys and empties the in-memory
 * list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StatsHandler : MonoBehaviour 
{
    public AccessedExperience accesedExperience;

    public Stats stats;

    /// <summary>
    /// Found on, or added to, this GameObject in Start, and only when a stored queue has to be
    /// resent.
    /// </summary>
    private PingHelper ping;

    public string previousJson = string.Empty;

    public string posteriorJson = string.Empty;

    /// <summary>
    /// In-memory queue of unsent visits, whose JSON form is what PendingStats holds.
    /// DeserializeJson replaces it wholesale, AddOfflineStats appends to it, and a confirmed
    /// offline send empties it.
    /// </summary>
    public OfflineExperience offlineExperience;

    private static Action<OfflineStats> jk;

    /// <summary>
    /// Runs as a coroutine so it can wait for the ping before resending. On the very first run both
    /// keys are created and nothing is sent, because the else branch only runs when HasPendingStats
    /// already existed.
    /// </summary>
    private IEnumerator Start()
    {
        if(!PlayerPrefs.HasKey("PendingStats")) PlayerPrefs.SetString("PendingStats", string.Empty);
        if (!PlayerPrefs.HasKey("HasPendingStats")) PlayerPrefs.SetInt("HasPendingStats", 0);
        else
        {
            // A flag of 0 means no queue is pending. yield break ends the coroutine here, so the
            // PlayerPrefs.Save at the end is skipped on this path.
            if (PlayerPrefs.GetInt("HasPendingStats") == 0)
            {
                yield break;
            }
            // If the flag is set but the stored JSON is empty, only a debug-build warning is
            // logged, nothing is sent and the flag stays at 1.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("PendingStats")))
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("From StatsHandler.Start -> Error. No existe el json de los PendingStats");
            }
            else
            {
                Debug.Log(PlayerPrefs.GetString("PendingStats"));
                // Loading the stored queue into offlineExperience means later failed visits are
                // appended to it until a resend is confirmed, which empties it.
                DeserializeJson(PlayerPrefs.GetString("PendingStats"));

                // Reuses a PingHelper already on this GameObject, otherwise adds one.
                if (!GetComponent<PingHelper>())
                    ping = gameObject.AddComponent<PingHelper>();
                else
                    ping = GetComponent<PingHelper>();

                ping.PingToServer();

                // Waits across frames until the ping reports it is finished, so status is read
                // only after that.
                yield return new WaitUntil(() => ping.isDone);

                // Only Success triggers the resend. Failed, Checking and None leave the stored
                // queue in place for a later start or a later confirmed online send.
                switch (ping.status)
                {
                    case PingHelper.Status.Success:
                        // Posts the stored JSON string itself, not a reserialized
                        // offlineExperience.
                        SendOfflineStats(PlayerPrefs.GetString("PendingStats"));
                        break;

                    case PingHelper.Status.Failed:
                        break;

                    case PingHelper.Status.Checking:
                        break;

                    case PingHelper.Status.None:
                        break;

                    default:
                        if (Debug.isDebugBuild)
                            Debug.LogWarning("From StatsHandler.Start -> Estado del ping no reconocido: "+ping.status);
                        break;
                }
            }
        }
        // Runs after the first-run setup, after an empty-JSON warning, and right after the resend
        // coroutine has been started but before it finishes.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Posts whatever offlineExperience holds at this moment, rather than the stored PendingStats
    /// string.
    /// </summary>
    public void SendOfflineStats()
    {
        StartCoroutine(SendOfflineStatsRoutine());
    }

    /// <summary>
    /// Posts the given JSON to the offline URL. A null or empty string ends without a request.
    /// </summary>
    public void SendOfflineStats(string json)
    {
        StartCoroutine(SendOfflineStatsRoutine(json));
    }

    /// <summary>
    /// Entry point for one visit. The outcome of the request decides whether the visit is dropped
    /// or queued, so callers get no result back.
    /// </summary>
    public void SendOnlineStats(string hotSpotName, int hotSpotId, int expId)
    {
        Debug.Log(hotSpotId + ", " + hotSpotName + ", " + expId);
        StartCoroutine(SendOnlineStatsRoutine(hotSpotName, hotSpotId, expId));
    }

    /// <summary>
    /// Appends one visit and rewrites the whole stored queue from the in-memory list, so
    /// PendingStats mirrors offlineExperience after this call. For example, with two visits already
    /// queued, a third failed visit stores a JSON list of three. If serialization fails, an empty
    /// string is stored with the flag still 1, which Start reports as missing JSON.
    /// </summary>
    private void AddOfflineStats(string hotSpotName, int hotSpotId, int expId)
    {
        OfflineStats os = new OfflineStats(expId, hotSpotId, hotSpotName);
        offlineExperience.offlineStatsList.Add(os);

        PlayerPrefs.SetInt("HasPendingStats", 1);
        PlayerPrefs.SetString("PendingStats", SerializeToJson());

        Debug.Log(PlayerPrefs.GetString("PendingStats"));

        // Writes the queue to disk now instead of waiting for Unity to save PlayerPrefs on quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Replaces offlineExperience with the parsed JSON. If parsing throws, the assignment never
    /// happens, the field keeps its previous value and false is returned.
    /// </summary>
    private bool DeserializeJson(string jsonString)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("---------------------");
            Debug.Log(jsonString);
        }

        bool deserialized = false;
        try
        {
            offlineExperience = JsonUtility.FromJson<OfflineExperience>(jsonString);
            deserialized = true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("From StatsHandler.SerializeJson -> Error al deserializar el Json de estadísticas.\n" + e.Message);
            deserialized = false;
        }
        return deserialized;
    }

    /// <summary>
    /// Returns an empty string when serialization throws, which SendOfflineStatsRoutine treats as
    /// nothing to send.
    /// </summary>
    private string SerializeToJson()
    {
        string json = string.Empty;
        // Logs each queued hotspot name in every build, not only in debug builds.
        offlineExperience.offlineStatsList.ForEach(x => Debug.Log(x.nombre_hotspot));
        try
        {
            json = JsonUtility.ToJson(offlineExperience);
        }
        catch (Exception e) {
            Debug.LogWarning("From StatsHandler.SerializeJson -> Error al serializar a Json de estadísticas.\n" + e.Message);
            json = string.Empty;
        }

        if (Debug.isDebugBuild)
            Debug.Log("From StatsHandler.SerializeJson -> Json :\n" + json);

        return json;
    }

    /// <summary>
    /// Accepts a reply only if it parses as SerializedItemList and its result.ack is non-zero. An
    /// empty reply, ack 0 and a parse exception all give false.
    /// </summary>
    private bool CheckAnswer(string serverAnswer)
    {
        if (string.IsNullOrEmpty(serverAnswer))
        {
            Debug.LogWarning("From StatsHandler.CheckAnswer -> Respuesta del servidor vacía.");
            return false;
        }
        try
        {
            SerializedItemList sr = JsonUtility.FromJson<SerializedItemList>(serverAnswer);
            // For a reply whose result has ack 0, status_code and error_message are logged, and
            // SendOnlineStatsRoutine then queues the visit as unsent.
            if (sr.result.ack == 0)
            {
                Debug.LogWarning("From StatsHandler.CheckAnswer -> Error: " + sr.result.status_code + ". " + sr.result.error_message);
                return false;
            }

            if (Debug.isDebugBuild)
                Debug.Log("From StatsHandler.CheckAnswer -> Resultado correcto en Json.");
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("From StatsHandler.CheckAnswer -> Error al deserializar el Json enviado desde el server.\n" + e.Message);
        }
        return false;
    }

    /// <summary>
    /// Builds the POST for one visit from its arguments plus the platform, language, country, date
    /// and share setting read from DataController.
    /// </summary>
    private IEnumerator SendOnlineStatsRoutine(string hotSpotName, int hotSpotId, int expId)
    {
        Caching.CleanCache();

        WWWForm form = new WWWForm();
        form.AddField("username", "admin");
        form.AddField("password", "PASSWORD_PLACEHOLDER");
        form.AddField("id_experience", expId);
        form.AddField("id_hotspot", hotSpotId);
        form.AddField("nombre_hotspot", hotSpotName);
        form.AddField("platform", Singleton<DataController>.Instance.deviceType);
        form.AddField("language", Singleton<DataController>.Instance.desiredLanguage.ToString());
        form.AddField("country", Singleton<DataController>.Instance.selectedCountry.ToString());
        // The access time is the local clock at the moment of sending, formatted with
        // DataController.dateFormat.
        form.AddField("date_access", DateTime.Now.ToString(Singleton<DataController>.Instance.dateFormat));
        form.AddField("id_device", "developer");
        // The boolean is sent as lowercase text, so True becomes true.
        form.AddField("save_stats", Singleton<DataController>.Instance.shareStats.ToString().ToLower());

        if (Debug.isDebugBuild)
        {
            // Shows the same fields as the form, with the password masked.
            Debug.Log("========================================" +
                    "\n\tusername: admin" +
                    "\n\tpassword: ****" +
                    "\n\tid_experience: " + expId +
                    "\n\tid_hotspot: " + hotSpotId +
                    "\n\tnombre_hotspot: " + hotSpotName +
                    "\n\tplatform: " + Singleton<DataController>.Instance.deviceType +
                    "\n\tlanguage: " + Singleton<DataController>.Instance.desiredLanguage +
                    "\n\tcountry: " + Singleton<DataController>.Instance.selectedCountry +
                    "\n\tdate_access: " + DateTime.Now.ToString(Singleton<DataController>.Instance.dateFormat) +
                    "\n\tid_device: developer" +
					"\n\tsave_stats: "+ Singleton<DataController>.Instance.shareStats.ToString().ToLower() +
                    "\n========================================");
        }

        WWW www = new WWW(Singleton<DataController>.Instance.urlStatsOnline, form.data);
        // Suspends until the request finishes. error is null only when the transfer itself
        // succeeded.
        yield return www;

        if (www.error == null)
        {
            if (Debug.isDebugBuild)
                Debug.Log("From StatsHandler.SendOnlineStats -> Json: "+www.text);

            // A reply rejected by CheckAnswer queues the visit exactly as a network error does.
            if (CheckAnswer(www.text))
            {
                // A confirmed send shows the server is reachable, so a stored queue is resent, and
                // its confirmed resend deletes both stored queue keys; with none, they go at once.
                if (PlayerPrefs.GetInt("HasPendingStats") == 1) SendOfflineStats(PlayerPrefs.GetString("PendingStats"));
                else
                {
                    PlayerPrefs.DeleteKey("HasPendingStats");
                    PlayerPrefs.DeleteKey("PendingStats");
                    PlayerPrefs.Save();
                }
            }
            else
            {
                Debug.LogWarning("From StatsHandler.SendOnlineStatsRoutine -> Error en WWW: " + www.error);
                AddOfflineStats(hotSpotName, hotSpotId, expId);
            }
        }
        else
        {
            // Any transport error queues the visit for a later offline resend.
            Debug.LogWarning("From StatsHandler.SendOnlineStats -> Error en WWW: " + www.error);
            AddOfflineStats(hotSpotName, hotSpotId, expId);
        }

        // Frees the request once its reply has been handled, whichever branch ran.
        www.Dispose();
    }

    /// <summary>
    /// Sends the in-memory queue. It matches the string overload except that the JSON comes from
    /// SerializeToJson at the start of the coroutine.
    /// </summary>
    private IEnumerator SendOfflineStatsRoutine()
    {
        Debug.Log(PlayerPrefs.GetString("PendingStats"));
        string jsonToSend = SerializeToJson();

        // Nothing is posted when serialization failed or the result was empty.
        if (string.IsNullOrEmpty(jsonToSend)) yield break;

        if (Debug.isDebugBuild)
            Debug.Log("From StatsHandler.SendOfflineStatsRoutine -> Json:\n" + jsonToSend);

        Caching.CleanCache();

        WWWForm form = new WWWForm();
        form.AddField("username", "admin");
        form.AddField("password", "PASSWORD_PLACEHOLDER");
        form.AddField("platform", Singleton<DataController>.Instance.deviceType);
        // The whole queue goes as one JSON field, so the server confirms or rejects all queued
        // visits together.
        form.AddField("data", jsonToSend);
        form.AddField("save_stats", Singleton<DataController>.Instance.shareStats.ToString().ToLower());

        if (Debug.isDebugBuild)
            Debug.Log("========================================" +
                        "\n\tusername: admin" +
                        "\n\tpassword: ****" +
                        "\n\tplatform: " + Singleton<DataController>.Instance.systemLanguage +
                        "\n\tdata: " + jsonToSend+ 
                        "\n\tsave_stats: " + Singleton<DataController>.Instance.shareStats.ToString().ToLower() +
                        "\n========================================");

        WWW www = new WWW(Singleton<DataController>.Instance.urlStatsOffline, form.data);
        yield return www;

        if (www.error == null)
        {
            if (Debug.isDebugBuild)
                Debug.Log("From StatsHandler.SendOfflineStatsRoutine -> Json recibido: " + www.text);

            // On confirmation the stored and in-memory queues are cleared together. On rejection
            // or error both are kept for another attempt.
            if (CheckAnswer(www.text))
            {
                PlayerPrefs.DeleteKey("HasPendingStats");
                PlayerPrefs.DeleteKey("PendingStats");
                offlineExperience.offlineStatsList.Clear();
                PlayerPrefs.Save();
            }
            else
            {
                Debug.LogWarning("From StatsHandler.SendOfflineStatsRoutine -> Error en WWW: " + www.error);
            }
        }
        else
        {
            Debug.LogWarning("From StatsHandler.SendOfflineStatsRoutine -> Error en WWW: " + www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Posts a JSON string supplied by the caller, in practice the stored PendingStats value.
    /// </summary>
    private IEnumerator SendOfflineStatsRoutine(string json)
    {
        // Callers such as StatsSender pass the stored string without checking it, so an empty
        // queue ends here without a request.
        if (string.IsNullOrEmpty(json)) yield break;

        if (Debug.isDebugBuild)
            Debug.Log("From StatsHandler.SendOfflineStatsRoutine -> Json:\n" + json);

        Caching.CleanCache();

        WWWForm form = new WWWForm();
        form.AddField("username", "admin");
        form.AddField("password", "PASSWORD_PLACEHOLDER");
        form.AddField("platform", Singleton<DataController>.Instance.deviceType);
        form.AddField("data", json);
        form.AddField("save_stats", Singleton<DataController>.Instance.shareStats.ToString().ToLower());

        
        if (Debug.isDebugBuild)
            Debug.Log("========================================" +
                        "\n\tusername: admin" +
                        "\n\tpassword: ****" +
                        "\n\tplatform: " + Singleton<DataController>.Instance.deviceType +
                        "\n\tdata: " + json + 
                        "\n\tsave_stats: " + Singleton<DataController>.Instance.shareStats.ToString().ToLower() + 
                        "\n========================================");

        WWW www = new WWW(Singleton<DataController>.Instance.urlStatsOffline, form.data);
        yield return www;

        if (www.error == null)
        {
            if (Debug.isDebugBuild)
                Debug.Log("From StatsHandler.SendOfflineStatsRoutine -> Json recibido: " + www.text);

            if (CheckAnswer(www.text))
            {
                // Clearing both keys makes the next Start see no pending stats; the in-memory
                // queue is emptied too, so a later failed visit does not store these again.
                PlayerPrefs.DeleteKey("HasPendingStats");
                PlayerPrefs.DeleteKey("PendingStats");
                offlineExperience.offlineStatsList.Clear();
                PlayerPrefs.Save();
            }
            else
            {
                Debug.LogWarning("From StatsHandler.SendOfflineStatsRoutine -> Error en WWW: " + www.error);
            }
        }
        else
        {
            // A failed resend leaves both keys and the list untouched, so the next start or the
            // next confirmed online send tries again.
            Debug.LogWarning("From StatsHandler.SendOfflineStatsRoutine -> Error en WWW: " + www.error);
        }

        www.Dispose();
    }
}
