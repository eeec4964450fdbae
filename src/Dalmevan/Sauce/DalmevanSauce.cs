using System;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.Ads.MopubMediation;
using Dalmevan.Sauce.Internal.Analytics.Trackers;
using Dalmevan.Sauce.Internal.GDPR;
using Dalmevan.Sauce.SDKWrapper;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The publisher SDK's facade: ads (interstitial, rewarded video, banner through MoPub), in-app
/// purchase, GDPR consent, A/B cohorts and trackers. It sets itself up on first use from the
/// "DalmevanSettings" asset. Its session lives as long as the SDK's runner object: once that object
/// is gone (every object destroyed), the next call starts a new session.
/// </summary>
public static class DalmevanSauce
{
    private const string TAG = "DalmevanSauce";
    private const string PrefsPremium = "DalmevanSauce.Premium";
    private const string PrefsCohort = "DalmevanSauce_Cohort";

    private static DalmevanSauceBehaviour _runner;
    private static DalmevanSettings _settings;
    private static MopubInterstitial _interstitial;
    private static MopubRewardedVideo _rewardedVideo;
    private static MopubBanner _banner;
    private static IPurchaseDelegate _purchaseDelegate;
    private static bool _storeInitialized;

    private static int _firstInterstitialDelay;
    private static int _delayBetweenInterstitials;
    private static int _gamesBetweenInterstitials;
    private static float _sessionStartTime;
    private static float _lastInterstitialTime;
    private static bool _interstitialShown;
    private static int _gamesSinceInterstitial;

    private static void Init()
    {
        if (_runner != null)
        {
            return;
        }

        // A previous session's ads stop listening to the network's events.
        _interstitial?.Destroy();
        _rewardedVideo?.Destroy();
        _banner?.Destroy();

        _runner = DalmevanSauceBehaviour.Instance;
        _settings = Resources.Load<DalmevanSettings>("DalmevanSettings");
        _purchaseDelegate = null;
        _storeInitialized = false;
        _firstInterstitialDelay = 0;
        _delayBetweenInterstitials = 0;
        _gamesBetweenInterstitials = 0;
        _sessionStartTime = Time.time;
        _interstitialShown = false;
        _gamesSinceInterstitial = 0;
        DalmevanLog.Log(TAG, "Session started");

        DalmevanTrackers.SetConsent(HasTrackingConsent());
        DalmevanTrackers.TrackAppOpen();

        // This build is the Android one.
        DalmevanSettings.AdUnits adUnits = _settings.AndroidAdUnits;
        _interstitial = new MopubInterstitial(adUnits.InterstitialAdUnit, true);
        _rewardedVideo = new MopubRewardedVideo(adUnits.RewardedVideoAdUnit, true);
        _banner = new MopubBanner(adUnits.BannerAdUnit);

        // The store is set up on the next frame, as it answers after start.
        DalmevanSauceBehaviour.InvokeAfter(InitializeStore, 0);
    }

    private static void InitializeStore()
    {
        StoreStandIn.Initialize();
        _storeInitialized = true;
        _purchaseDelegate?.OnInitializeSuccess();
    }

    /* ***** Purchases ***** */

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        Init();
        _purchaseDelegate = purchaseDelegate;
        if (_storeInitialized)
        {
            purchaseDelegate.OnInitializeSuccess();
        }
    }

    public static void Purchase(string productId)
    {
        Init();
        DalmevanLog.Log(TAG, "Purchase " + productId);
        StoreStandIn.Purchase(productId,
            id => _purchaseDelegate?.OnPurchaseComplete(id),
            (id, reason) => _purchaseDelegate?.OnPurchaseFailure(id, reason));
    }

    public static void RestorePurchases()
    {
        Init();
        DalmevanLog.Log(TAG, "RestorePurchases");
        StoreStandIn.RestorePurchases();
    }

    /// <summary>
    /// Read from PlayerPrefs on each call, so removing the key turns premium off at once.
    /// </summary>
    public static bool IsPremium()
    {
        return PlayerPrefs.GetInt(PrefsPremium, 0) == 1;
    }

    public static void EnablePremium()
    {
        DalmevanLog.Log(TAG, "EnablePremium");
        PlayerPrefs.SetInt(PrefsPremium, 1);
        PlayerPrefs.Save();
    }

    /* ***** Interstitials ***** */

    /// <summary>
    /// An interstitial shows only firstDelay seconds after start, delayBetween seconds after the
    /// previous one, and once gamesBetween games have started since the previous one (or start).
    /// </summary>
    public static void SetInterstitialAdsDisplayConditions(int firstDelay, int delayBetween, int gamesBetween)
    {
        Init();
        _firstInterstitialDelay = firstDelay;
        _delayBetweenInterstitials = delayBetween;
        _gamesBetweenInterstitials = gamesBetween;
    }

    /// <summary>
    /// Shows an interstitial when one is loaded, the player is not premium and the display
    /// conditions are met (unless ignoreConditions), then calls onComplete once it closes. When
    /// none shows, onComplete is called at once.
    /// </summary>
    public static void ShowInterstitial(Action onComplete, bool ignoreConditions = false)
    {
        Init();
        string skipReason = null;
        if (IsPremium())
        {
            skipReason = "premium";
        }
        else if (!ignoreConditions && !InterstitialConditionsMet())
        {
            skipReason = "display conditions not met";
        }
        else if (!_interstitial.IsLoaded())
        {
            skipReason = "no interstitial loaded";
        }

        if (skipReason != null)
        {
            DalmevanLog.Log(TAG, "Interstitial not shown: " + skipReason);
            onComplete?.Invoke();
            return;
        }

        _interstitialShown = true;
        _lastInterstitialTime = Time.time;
        _gamesSinceInterstitial = 0;
        DalmevanTrackers.TrackFsShown();
        _interstitial.OnComplete = onComplete;
        _interstitial.Show();
    }

    private static bool InterstitialConditionsMet()
    {
        float waited = Time.time - (_interstitialShown ? _lastInterstitialTime : _sessionStartTime);
        int needed = _interstitialShown ? _delayBetweenInterstitials : _firstInterstitialDelay;
        return waited >= needed && _gamesSinceInterstitial >= _gamesBetweenInterstitials;
    }

    public static void OnGameStarted()
    {
        Init();
        _gamesSinceInterstitial++;
        DalmevanLog.Log(TAG, "Game started (" + _gamesSinceInterstitial + " since the last interstitial)");
    }

    public static void OnGameFinished(bool levelComplete, int score)
    {
        Init();
        DalmevanLog.Log(TAG, "Game finished, level complete: " + levelComplete + ", score: " + score);
    }

    /* ***** Rewarded videos ***** */

    public static bool IsRewardedVideoAvailable()
    {
        Init();
        return _rewardedVideo.IsLoaded();
    }

    /// <summary>
    /// onComplete gets true only when the player was rewarded; false at once when none is loaded.
    /// </summary>
    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Init();
        if (!_rewardedVideo.IsLoaded())
        {
            DalmevanLog.Log(TAG, "Rewarded video not shown: none loaded");
            onComplete?.Invoke(false);
            return;
        }

        DalmevanTrackers.TrackRvShown();
        _rewardedVideo.OnComplete = onComplete;
        _rewardedVideo.Show();
    }

    /* ***** Banner and cross-promo ***** */

    public static void ShowBanner()
    {
        Init();
        if (IsPremium())
        {
            DalmevanLog.Log(TAG, "Banner not shown: premium");
            return;
        }
        _banner.Show();
    }

    public static void HideBanner()
    {
        Init();
        _banner.Hide();
    }

    public static void ShowCrossPromo()
    {
        DalmevanLog.Log(TAG, "ShowCrossPromo: no cross-promo network in this build");
    }

    public static void HideCrossPromo()
    {
        DalmevanLog.Log(TAG, "HideCrossPromo: no cross-promo network in this build");
    }

    /* ***** GDPR ***** */

    /// <summary>
    /// Where GDPR applies and the player has not answered yet, the consent popup is shown; there
    /// is no popup screen here, and the player accepts.
    /// </summary>
    public static void ShowGDPRBanner()
    {
        Init();
        if (!_settings.GdprApplicable || DalmevanGDPR.HasAnswered())
        {
            return;
        }
        DalmevanLog.Log(TAG, "GDPR consent popup shown: the player accepts");
        DalmevanGDPR.SetConsent(true);
        DalmevanTrackers.SetConsent(HasTrackingConsent());
    }

    public static void RequestGdprApplicability(Action<bool> callback)
    {
        Init();
        // The answer comes after this call has returned, as from a server: here the settings give
        // it on the next frame.
        DalmevanSauceBehaviour.InvokeAfter(() => callback(_settings.GdprApplicable), 0);
    }

    public static void ShowGDPRSettings()
    {
        Init();
        DalmevanLog.Log(TAG, "GDPR settings: applies: " + _settings.GdprApplicable + ", answered: " +
                             DalmevanGDPR.HasAnswered() + ", consent given: " + DalmevanGDPR.IsConsentGiven());
    }

    /// <summary>
    /// Tracking needs the player's consent only where GDPR applies.
    /// </summary>
    private static bool HasTrackingConsent()
    {
        return !_settings.GdprApplicable || DalmevanGDPR.IsConsentGiven();
    }

    /* ***** A/B tests ***** */

    /// <summary>
    /// The cohorts of the A/B tests running now.
    /// </summary>
    public static string[] GetAbTests()
    {
        Init();
        return _settings.RunningABTests;
    }

    /// <summary>
    /// The player's cohort, or null when the player is in none.
    /// </summary>
    public static string GetPlayerCohort()
    {
        return PlayerPrefs.HasKey(PrefsCohort) ? PlayerPrefs.GetString(PrefsCohort) : null;
    }
}
