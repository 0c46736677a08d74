/*
 * Config carries server settings such as cache_expiration_lapse. Result carries ack, status_code
 * and error_message, and PhotoDownloader reads ack 0 as failure.
 */
using UnityEngine;

[System.Serializable]
public class Config
{
    public int cache_expiration_lapse;
    public Texture2D augmentImg;
    public string imgUrl = string.Empty;
    public string md5;
    public string requested_language;
    public string current_language;
}

[System.Serializable]
public class Result
{
    public int ack;
    public int status_code;
    public string error_message;
}
