/*
 * Singleton that persists across scene loads and bridges the game to native services: Umeng
 * analytics setup, banner and interstitial ads through static calls on an Android Java class, and
 * rewarded-video results. Instance is whichever SdkManager ran Awake last. Rewarded-video
 * callbacks collect on one event that a success or failure report fires once and then clears.
 */
using UnityEngine;
using System;

public class SdkManager : MonoBehaviour
{
    private SdkManager()
    {

    }
    [HideInInspector]
    private static SdkManager _instance;

    public static SdkManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Each Awake overwrites _instance, so the most recent instance is the one returned.
        _instance = this.gameObject.GetComponent<SdkManager>();
        DontDestroyOnLoad(this.gameObject);
    }

    private AndroidJavaClass _AJC;
    

    public void InitUM(string arg)
    {
        // Expects appkey@channelid; without an '@', list[1] throws IndexOutOfRangeException.
        string[] list =  arg.Split('@');

        string appkey = list[0];
        string channelid = list[1];
        Umeng.Analytics.StartWithAppKeyAndChannelId(appkey, channelid);
    }

    /// <summary>
    /// Must run before any banner or interstitial call, or _AJC is null.
    /// </summary>
    public void InitAD(string className) 
    {
        _AJC = new AndroidJavaClass(className);
    }

    /// <summary>
    /// 播放Banner广告
    /// </summary>
    public void PlayBannerAd() 
    {
        // Calls the static Java method of this name on the class given to InitAD.
        _AJC.CallStatic("PlayBannerAd");
    }

    /// <summary>
    /// 移除Banner广告
    /// </summary>
    public void RemoveBannerAd() 
    {
        _AJC.CallStatic("RemoveBannerAd");
    }

    public void PlayInteractionAd()
    {
        _AJC.CallStatic("PlayInteractionAd");
    }

    public void PlayVideoAd(Action<bool> playResult)
    {
        // Handlers accumulate until the next success or failure report fires them all.
        AdPlayResult += playResult;

        // Reports success straight away, so the callback runs synchronously inside this call with
        // true.
        OnRewardADSuccess();
        return;
    }

    private event System.Action<bool> AdPlayResult;
    public void OnRewardADSuccess()
    {
        // Fires every pending handler once, then clears them; a report with none pending does
        // nothing.
        if(AdPlayResult != null)
        {
            AdPlayResult(true);
            AdPlayResult = null;
        }
    }
    public void OnRewardADFailed()
    {
        if (AdPlayResult != null)
        {
            AdPlayResult(false);
            AdPlayResult = null;
        }
    }


}
