/*
 * Picks a per-platform leaderboard config at start, signs in with Unity's active social platform,
 * and after a successful sign-in loads achievements. It raises OnAuthChanged after each sign-in
 * attempt and OnAchievementsLoaded once achievements arrive. Leaderboard calls map a game-side
 * LeaderboardAppId to the platform's identifier through the chosen config. Achievement progress is
 * sent only after the achievement load has finished. On platforms other than Android or iPhone no
 * config is chosen, so every leaderboard lookup returns null.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

using Sirenix.OdinInspector;

public class SocialController : MonoBehaviour
{
    [SerializeField]
    private SocialPlatformConf androidConf;
    [SerializeField]
    private SocialPlatformConf iosConf;

    /// <summary>
    /// Set only in Init and stays null off Android and iPhone, which makes leaderboard lookups fail
    /// quietly.
    /// </summary>
    private SocialPlatformConf currentPlatformConf;

    /// <summary>
    /// Gate for ReportAchievement, cleared in Init and set only by LoadAchievementsCallback.
    /// </summary>
    private bool achievementsLoaded = false;

    /// <summary>
    /// Returns false rather than throwing when no social platform is active.
    /// </summary>
    public bool IsAuthenticated => Social.Active != null && Social.Active.localUser.authenticated;

    public UnityEvent OnAuthChanged = new UnityEvent();
    public UnityEvent OnAchievementsLoaded = new UnityEvent();

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        achievementsLoaded = false;

        if (Application.platform == RuntimePlatform.Android)
        {
            currentPlatformConf = androidConf;
            InitPlayGames();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            currentPlatformConf = iosConf;
        }

        // The empty callback means callers learn the result only through OnAuthChanged.
        Authenticate(a => { });
    }

    /// <summary>
    /// With no active platform the callback gets false at once; otherwise AuthenticateCallback runs
    /// first, so OnAuthChanged listeners hear of the change before this caller does.
    /// </summary>
    public void Authenticate(Action<bool> callback)
    {
        if (Social.Active != null)
            Social.Active.Authenticate(Social.localUser, success =>
            {
                AuthenticateCallback(success);
                callback(success);
            });
        else
            callback(false);
    }

    void AuthenticateCallback(bool success)
    {
        Debug.Log("Social auth result " + success.ToString());

        // Achievements load only after a successful sign-in, but OnAuthChanged fires either way.
        if (success)
            Social.Active.LoadAchievements(LoadAchievementsCallback);

        OnAuthChanged?.Invoke();
    }

    public void Logout()
    {
    }

    private void LoadAchievementsCallback(IAchievement[] achievements)
    {
        achievementsLoaded = true;
        OnAchievementsLoaded?.Invoke();
    }

    public bool HasLeaderboard(LeaderboardAppId id)
    {
        LeaderboardConf lc = GetLeaderboardConf(id);

        if(lc == null)
            return false;

        // An entry whose platform id is empty counts as having no leaderboard.
        return !String.IsNullOrEmpty(lc.plateformId);
    }

    private LeaderboardConf GetLeaderboardConf(LeaderboardAppId id)
    {
        if(currentPlatformConf == null)
            return null;

        // Find returns the first entry with this app id, so any later entries with the same id are
        // ignored.
        LeaderboardConf lc = currentPlatformConf.leaderboards.Find(conf => conf.appId == id);

        if(lc == null)
        {
            Debug.LogWarning("No leaderboard defined for id " + id + " in platform " + currentPlatformConf.name);
            return null;
        }

        return lc;
    }

    public void ShowLeaderboard(LeaderboardAppId leaderboardId)
    {
        if (GetLeaderboardConf(leaderboardId) == null || Social.Active == null)
        {
            Debug.LogWarning("ShowLeaderboard no conf, or no active social platform");
            return;
        }
        Social.Active.ShowLeaderboardUI();
    }

    public void ShowAllLeaderboards()
    {
        Social.Active.ShowLeaderboardUI();
    }

    public void ReportScoreToLeaderboard(int score, LeaderboardAppId leaderboardId)
    {
        LeaderboardConf lc = GetLeaderboardConf(leaderboardId);
        if (lc != null && Social.Active != null)
        {
            Social.Active.ReportScore(score, lc.plateformId, success => { });
        }
    }

    public void ShowAchievements()
    {
        Social.Active.ShowAchievementsUI();
    }

    public void ReportAchievement(string achId, double progress)
    {
        // Progress reported before achievements finish loading, or with no active platform, is
        // dropped without a warning.
        if(Social.Active != null && achievementsLoaded)
        {
            Social.Active.ReportProgress(achId, progress, (res) =>
            {
                if(!res)
                    Debug.LogWarningFormat("Failed to report achievement ({0}) progress ({1})", achId, progress);
            });
        }
    }

    private void InitPlayGames()
    {
    }
}
