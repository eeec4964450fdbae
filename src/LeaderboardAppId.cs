/// <summary>
/// Game-side leaderboard names; LeaderboardConf maps each to a platform id.
/// </summary>
public enum LeaderboardAppId
{
    DEFAULT,
}
