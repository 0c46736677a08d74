// Stand-in for the Android permission plug-in's AndroidRuntimePermissions (its helpers are in
// src/AndroidRuntimePermissionsNamespace) and for the device that answers it: a request waits, on
// src's PermissionCallback, for the answer the device gives on another thread. The device grants
// every permission unless the host has set it to Denied.
using System.Collections.Generic;
using System.Threading;
using AndroidRuntimePermissionsNamespace;

public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public delegate void PermissionResultMultiple(string[] permissions, Permission[] result);

    /// <summary>Host: the device's answer for a permission; any other is Granted.</summary>
    public static readonly Dictionary<string, Permission> deviceAnswers = new Dictionary<string, Permission>();

    public static Permission RequestPermission(string permission)
    {
        object threadLock = new object();
        PermissionCallback callback;
        lock (threadLock)
        {
            callback = new PermissionCallback(threadLock);
            Permission answer;
            lock (deviceAnswers) if (!deviceAnswers.TryGetValue(permission, out answer)) answer = Permission.Granted;
            new Thread(() => callback.OnPermissionResult(((int)answer).ToString())).Start();
            while (callback.Result == null) Monitor.Wait(threadLock);
        }
        return ProcessPermissionRequest(new[] { permission }, callback.Result)[0];
    }

    /// <summary>One digit per permission, the Permission value; missing digits are Denied.</summary>
    public static Permission[] ProcessPermissionRequest(string[] permissions, string result)
    {
        var states = new Permission[permissions.Length];
        for (int i = 0; i < states.Length; i++)
        {
            states[i] = result != null && i < result.Length && result[i] >= '0' && result[i] <= '2' ? (Permission)(result[i] - '0') : Permission.Denied;
        }
        return states;
    }
}
