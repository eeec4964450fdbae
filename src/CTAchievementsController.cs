/*
 * Feeds game and app events into the shared achievements toolkit and uses the game's saved data as
 * the achievements store. ListenToEvents subscribes to core-game, app and day-streak events. Each
 * handler either adds one to a counter type or sets an absolute value for a type. After
 * subscribing, the three absolute values are pushed once so they match the current state. Reading
 * and saving go through appController.savedDataController, so saving achievements writes the whole
 * saved data.
 */
using TORVEVIK.UnityToolkit.Achievements;
using UnityEngine;

public class CTAchievementsController : 
    AchievementsControllerBase<CTAchievementsDef, CTAchievementDef, CTAchievementType>
{
    [SerializeField]
    private AppController appController;

    [SerializeField]
    private ConsecutiveDaysOfPlayController daysOfPlayController;
    
    /// <summary>
    /// The returned object is part of the shared saved data, so changes made through it are written
    /// by any later SaveData call.
    /// </summary>
    protected override AchievementsData GetAchievementsData() => appController.savedDataController.SavedData.achievements;
    protected override void SaveAchievementsData()
    {
        appController.savedDataController.SaveData();
    }

    /// <summary>
    /// Subscribes each handler once, so calling this more than once would count every event twice.
    /// </summary>
    protected override void ListenToEvents()
    {
        appController.coreGame.onSectionStarted.AddListener(OnSectionStarted);
        appController.coreGame.onSectionEnded.AddListener(OnSectionEnded);
        appController.coreGame.onGameOver.AddListener(OnGameOver);
        appController.coreGame.onThrowBall.AddListener(OnThrowBall);
        appController.coreGame.onThrowExtraBall.AddListener(OnThrowExtraBall);
        appController.coreGame.onGameContinued.AddListener(OnGameContinued);
        appController.coreGame.onChallengeSucceed.AddListener(OnChallengedCompleted);
        
        appController.onLevelChanged.AddListener(OnLevelChanged);
        appController.onBestScoreChanged.AddListener(OnBestScoreChanged);
        daysOfPlayController.onConsecutivesDaysUpdated.AddListener(OnConsecutivesDaysUpdated);

        // These three handlers are run once right away because their values can be non-zero before
        // any event fires, for example a best score loaded from disk.
        OnConsecutivesDaysUpdated();
        OnBestScoreChanged();
        OnLevelChanged();
    }

    private void OnChallengedCompleted(ChallengeDef def)
    {
        IncrementType(CTAchievementType.CHALLENGE_EVENT_COUNT, 1);
    }

    private void OnConsecutivesDaysUpdated()
    {
        SetType(CTAchievementType.CONSECUTIVE_DAYS_OF_PLAY, daysOfPlayController.GetCurrentDaysInRow());
    }

    private void OnGameContinued()
    {
        IncrementType(CTAchievementType.SECOND_CHANCES_USED, 1);
    }

    private void OnBestScoreChanged()
    {
        SetType(CTAchievementType.BEST_SCORE, appController.GetBestScore());
    }

    private void OnLevelChanged()
    {
        // Stores the level plus one, so a player level of 4 records BEST_LEVEL 5.
        SetType(CTAchievementType.BEST_LEVEL, appController.GetPlayerLevel() + 1);
    }

    private void OnThrowExtraBall()
    {
        IncrementType(CTAchievementType.TOTAL_EXTRA_BALLS_LAUNCHED, 1);
    }

    private void OnThrowBall()
    {
        IncrementType(CTAchievementType.TOTAL_BALLS_LAUNCHED, 1);
    }
    
    private void OnSectionStarted()
    {
        // Only the opening section of a game (index 0) refreshes the day streak, so it is checked
        // once per game and not once per section.
        if (appController.coreGame.CurrentSectionIdx == 0)
        {
            daysOfPlayController.RefreshNow();
        }
    }
    
    private void OnGameOver()
    {
        IncrementType(CTAchievementType.TOTAL_GAME_COUNT, 1);
    }
    private void OnSectionEnded()
    {
        // Counts one game only when the section that just ended is the last one.
        if(appController.coreGame.IsLastSection)
            IncrementType(CTAchievementType.TOTAL_GAME_COUNT, 1);
        
    }
}
