/*
 * Plain data pair that holds a marker's id and its url.
 */
using UnityEngine;

public class MarkerID {

    public string markerID;
    public string markerUrl;

    public MarkerID(string newId, string newUrl)
    {
        markerID = newId;
        markerUrl = newUrl;
    }
}
