/*
 * A coroutine starts a ping and yields once per frame, taking each frame's time off timeOut, until
 * the ping answers or the time runs out. Meanwhile status reads Checking, then Success or Failed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Pings the server once; status is final when isDone is set.
/// </summary>
public class PingHelper : MonoBehaviour
{
    public enum Status
    {
        None,
        Checking,
        Success,
        Failed
    }

    public Status status;
    public bool isDone;
    public string serverIp = "203.0.113.57";
    public float timeOut = 5f;

    public void PingToServer()
    {
        StartCoroutine(PingRoutine());
    }

    IEnumerator PingRoutine()
    {
        isDone = false;
        status = Status.Checking;
        Ping ping = new Ping(serverIp);
        float timeLeft = timeOut;
        while (!ping.isDone && timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        // With the default 5 seconds at 60 frames per second, an unanswered ping gives Failed
        // after about 300 frames.
        status = ping.isDone ? Status.Success : Status.Failed;
        Debug.Log("From PingHelper.PingRoutine -> " + serverIp + ": " + status);
        isDone = true;
    }
}
