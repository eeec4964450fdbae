/*
 * A serializable pair of a leaderboard appId and a plateformId string.
 */
using System;

[Serializable]
public class LeaderboardConf
{
    public LeaderboardAppId appId;

    public string plateformId;
}
