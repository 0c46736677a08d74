/*
 * Resends the stored PendingStats queue at startup whenever its flag key exists.
 */
using UnityEngine;

public class StatsSender : StatsHandler {

    void Start()
    {
        if (PlayerPrefs.HasKey("HasPendingStats"))
        {
            SendOfflineStats(PlayerPrefs.GetString("PendingStats"));
        }
    }
}
