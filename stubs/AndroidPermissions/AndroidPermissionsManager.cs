// Stand-in for the Android runtime-permission plugin: the user grants every permission asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The answers to a request; the user always grants here, so only the granted one is kept.</summary>
public class AndroidPermissionCallback
{
    public readonly Action<string> OnPermissionGranted;

    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied, Action<string> onDeniedAndDontAskAgain)
    {
        OnPermissionGranted = onGranted;
    }
}

public static class AndroidPermissionsManager
{
    private static readonly HashSet<string> granted = new HashSet<string>();

    public static bool IsPermissionGranted(string permission)
    {
        return granted.Contains(permission);
    }

    /// <summary>
    /// The user accepts: each permission becomes granted and the granted callback fires for it.
    /// </summary>
    public static void RequestPermission(string[] permissions, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissions)
        {
            Debug.Log("[Permissions] granted " + permission);
            granted.Add(permission);
            callback.OnPermissionGranted(permission);
        }
    }
}
