/*
 * Editor-created asset holding one platform's leaderboard entries, which SocialController searches
 * by app id.
 */
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu(fileName = "social_conf", menuName = "TORVEVIK/Social/New SocialPlatformConf")]
public class SocialPlatformConf : ScriptableObject
{
    public List<LeaderboardConf> leaderboards;
}
