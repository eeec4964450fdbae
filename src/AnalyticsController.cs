/*
 * Subscribes in Start to the core game and app events, then builds each event name at the moment
 * it fires from the game's live state. It therefore reads CurrentSection, CurrentChallenge, the
 * player level and the cannon skin from the sources as they stand when the event fires. Level and
 * challenge runs share handlers and are told apart by whether CurrentChallenge is null. Game
 * start, game over and the last section's end also notify DalmevanSauce, passing the score on
 * finish.
 */
using UnityEngine;

/// <summary>
/// Turns game events into GameAnalytics design events, with colon-separated names. Most SDK calls
/// sit in try/catch, so an analytics exception is logged and never reaches the game event that
/// fired it; the challenge and level-up events have none.
/// </summary>
public class AnalyticsController : MonoBehaviour {

    [SerializeField]
    private AppController app;

	// Use this for initialization
	void Start () {
        // Subscribes in Start rather than Awake, so app.coreGame must exist by then.
        app.coreGame.onGameStarted.AddListener(OnGameStarted);
        app.coreGame.onGameOver.AddListener(OnGameOver);
        app.coreGame.onSectionEnded.AddListener(OnSectionEnded);
        app.coreGame.onSectionStarted.AddListener(OnSectionStarted);
        app.coreGame.onGameContinued.AddListener(OnGameContinued);
        app.onLevelChanged.AddListener(OnLevelUp);
        app.coreGame.onChallengeSucceed.AddListener(OnChallengeComplete);
        app.onCanonSkinChanged.AddListener(OnCanonSkinChanged);
    }

    /// <summary>
    /// Keyed by the challenge asset's name, so renaming the asset changes the reported event.
    /// </summary>
    void OnChallengeComplete(ChallengeDef challenge)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Challenge:" + challenge.name +":Completed");
    }

    /// <summary>
    /// Reads the player level when the event fires, so the number reported is the level after the
    /// change.
    /// </summary>
    void OnLevelUp()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LevelUp:" + app.GetPlayerLevel());
    }

    void OnGameStarted()
    {
        try
        {
            DalmevanSauce.OnGameStarted();
            if (app.coreGame.CurrentChallenge == null)
            {
                // A null CurrentChallenge means a normal level run, so the event carries the level
                // number; otherwise it carries the challenge name.
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Level:" + app.GetPlayerLevel() + ":Started");
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Challenge:" + app.coreGame.CurrentChallenge.name + ":Started");
            }

            // Logs the skin in use at each start, separately from the CanonSkinSelect event sent
            // on change.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CanonSkinStartGame:" + app.CurrentCanonSkin.name);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    void OnGameOver()
    {
        try
        {
            DalmevanSauce.OnGameFinished(false, app.coreGame.Score);
            // Sends both the section name and its index, so a failure can be grouped either by
            // section asset or by position in the run.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SectionFailed:" + app.coreGame.CurrentSection.name);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SectionFailedIndex:" + app.coreGame.CurrentSectionIdx);

            if (app.coreGame.CurrentChallenge == null)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Level:" + app.GetPlayerLevel() + ":Failed");
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Challenge:" + app.coreGame.CurrentChallenge.name + ":Failed");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    void OnSectionStarted()
    {
        try
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SectionStarted:" + app.coreGame.CurrentSection.name);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    void OnSectionEnded()
    {
        try
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SectionSucceed:" + app.coreGame.CurrentSection.name);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

        // The win is reported once, when the last section ends, under the level number; a
        // challenge's win is its Completed event.
        if (app.coreGame.IsLastSection)
        {
            try
            {
                DalmevanSauce.OnGameFinished(true, app.coreGame.Score);
                if (app.coreGame.CurrentChallenge == null)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Level:" + app.GetPlayerLevel() + ":Won");
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    void OnGameContinued()
    {
        try
        {
            // Reports the section being resumed, by name and by index, mirroring the failure
            // events.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SectionContinued:" + app.coreGame.CurrentSection.name);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SectionContinuedIndex:" + app.coreGame.CurrentSectionIdx);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    void OnCanonSkinChanged()
    {
        try
        {
            // Reads CurrentCanonSkin after the change event fires, so the name reported is the
            // newly selected skin.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CanonSkinSelect:" + app.CurrentCanonSkin.name);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }
}
