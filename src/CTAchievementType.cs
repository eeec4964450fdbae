/// <summary>
/// What an achievement counts. CTAchievementsController feeds each one from a game event.
/// </summary>
public enum CTAchievementType
{
    TOTAL_GAME_COUNT,
    TOTAL_BALLS_LAUNCHED,
    TOTAL_EXTRA_BALLS_LAUNCHED,
    SECOND_CHANCES_USED,
    BEST_SCORE,
    BEST_LEVEL,
    CONSECUTIVE_DAYS_OF_PLAY,
    CHALLENGE_EVENT_COUNT,
}
