/*
 * Caches one Tenjin SDK component per API key, or per key and shared secret pair, creating it on
 * first request. Each instance lives on its own hidden GameObject that survives scene loads, and
 * the component added is always the Android implementation. Later requests with the same key
 * return the cached instance without calling Init again.
 */
using System.Collections.Generic;

using UnityEngine;

// Nasty fix for some IL2CPP issues in other calls
using double_t = System.Double;

public static class Tenjin
{
    private static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();

    // Obtain an instance of the Tenjin SDK interface
    public static BaseTenjin getInstance(string apiKey)
    {
        if(!_instances.ContainsKey(apiKey)) {
            _instances.Add(apiKey, createTenjin(apiKey, null));
        }
        return _instances[apiKey];
    }

    public static BaseTenjin getInstance(string apiKey, string sharedSecret)
    {
        // Key and secret are joined with a dot, so one API key used with different secrets gets
        // separate instances.
        string key = apiKey + "." + sharedSecret;
        if(!_instances.ContainsKey(key)) {
            _instances.Add(key, createTenjin(apiKey, sharedSecret));
        }
        return _instances[key];
    }

    private static BaseTenjin createTenjin(string apiKey, string sharedSecret)
    {
        GameObject tenjinGameObject = new GameObject("Tenjin");
        tenjinGameObject.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad(tenjinGameObject);

        BaseTenjin tenjin = tenjinGameObject.AddComponent<AndroidTenjin>();
        // A null secret selects the single-argument Init.
        if(sharedSecret != null) {
            tenjin.Init(apiKey, sharedSecret);
        }
        else {
            tenjin.Init(apiKey);
        }
        return tenjin;
    }

    public delegate void DeferredDeeplinkDelegate (Dictionary<string, string> deferredLinkData);
}
