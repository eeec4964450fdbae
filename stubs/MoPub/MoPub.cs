// Stand-in for the MoPub ad network's Unity plugin: every request loads at once, a shown ad raises its shown then closed (or reward then closed) events; each call is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0067 // the network here never fails a load, expires or gets clicked

public class MoPubBase
{
    public enum AdPosition
    {
        BottomCenter
    }

    public static string GetSdkName()
    {
        return "MoPub stand-in+unity";
    }
}

public class MoPubAndroid : MoPubBase
{
    /// <summary>
    /// Ad units holding a loaded interstitial or rewarded video.
    /// </summary>
    private static readonly HashSet<string> _loaded = new HashSet<string>();

    public static void LoadBannerPluginsForAdUnits(string[] adUnits)
    {
        // These three loaders only print here, while the real plugin sets up its native network
        // plugins for these ad units.
        Print("LoadBannerPluginsForAdUnits " + string.Join(",", adUnits));
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnits)
    {
        Print("LoadInterstitialPluginsForAdUnits " + string.Join(",", adUnits));
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnits)
    {
        Print("LoadRewardedVideoPluginsForAdUnits " + string.Join(",", adUnits));
    }

    /// <summary>
    /// A standard banner is 50 high.
    /// </summary>
    public static void CreateBanner(string adUnit, AdPosition position)
    {
        Print("CreateBanner " + adUnit + " at " + position);
        MoPubManager.BannerLoaded(adUnit, 50);
    }

    public static void ShowBanner(string adUnit, bool show)
    {
        Print("ShowBanner " + adUnit + " " + show);
    }

    public static void DestroyBanner(string adUnit)
    {
        Print("DestroyBanner " + adUnit);
    }

    public static void RequestInterstitialAd(string adUnit, string keywords, string userDataKeywords)
    {
        Print("RequestInterstitialAd " + adUnit);
        _loaded.Add(adUnit);
        // The loaded event fires inside this call, before it returns, while the real plugin
        // reports a load later from the native side.
        MoPubManager.InterstitialLoaded(adUnit);
    }

    public static void ShowInterstitialAd(string adUnit)
    {
        Print("ShowInterstitialAd " + adUnit);
        if (!_loaded.Remove(adUnit))
        {
            MoPubManager.InterstitialFailed(adUnit, "no ad loaded");
            return;
        }
        MoPubManager.InterstitialShownThenDismissed(adUnit);
    }

    public static void RequestRewardedVideo(string adUnit, object mediationSettings, string keywords,
        string userDataKeywords, double latitude, double longitude, string customerId)
    {
        Print("RequestRewardedVideo " + adUnit);
        _loaded.Add(adUnit);
        MoPubManager.RewardedVideoLoaded(adUnit);
    }

    public static bool HasRewardedVideo(string adUnit)
    {
        return _loaded.Contains(adUnit);
    }

    /// <summary>
    /// The player watches to the end: shown, reward (1 "reward"), closed.
    /// </summary>
    public static void ShowRewardedVideo(string adUnit, string customData)
    {
        Print("ShowRewardedVideo " + adUnit);
        if (!_loaded.Remove(adUnit))
        {
            MoPubManager.RewardedVideoFailedToPlay(adUnit, "no ad loaded");
            return;
        }
        // The reward fires with no viewing at all, while with the real plugin it comes only after
        // the player has watched the video.
        MoPubManager.RewardedVideoWatched(adUnit, "reward", 1);
    }

    private static void Print(string call)
    {
        Debug.Log("[MoPub stand-in] " + call);
    }
}

/// <summary>
/// The network's events, shared by every ad unit.
/// </summary>
public static class MoPubManager
{
    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnAdClickedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;

    internal static void BannerLoaded(string adUnit, float height)
    {
        OnAdLoadedEvent?.Invoke(adUnit, height);
    }

    internal static void InterstitialLoaded(string adUnit)
    {
        OnInterstitialLoadedEvent?.Invoke(adUnit);
    }

    internal static void InterstitialFailed(string adUnit, string error)
    {
        OnInterstitialFailedEvent?.Invoke(adUnit, error);
    }

    internal static void InterstitialShownThenDismissed(string adUnit)
    {
        OnInterstitialShownEvent?.Invoke(adUnit);
        OnInterstitialDismissedEvent?.Invoke(adUnit);
    }

    internal static void RewardedVideoLoaded(string adUnit)
    {
        OnRewardedVideoLoadedEvent?.Invoke(adUnit);
    }

    internal static void RewardedVideoFailedToPlay(string adUnit, string error)
    {
        OnRewardedVideoFailedToPlayEvent?.Invoke(adUnit, error);
    }

    internal static void RewardedVideoWatched(string adUnit, string reward, float amount)
    {
        OnRewardedVideoShownEvent?.Invoke(adUnit);
        OnRewardedVideoReceivedRewardEvent?.Invoke(adUnit, reward, amount);
        OnRewardedVideoClosedEvent?.Invoke(adUnit);
    }
}

/// <summary>
/// Base of the network's native ad views; native ads are never requested in this build.
/// </summary>
public abstract class AbstractNativeAd : MonoBehaviour
{
}
