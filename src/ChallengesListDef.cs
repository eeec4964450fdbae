/*
 * Asset grouping challenge definitions under a title.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ChallengesListDef", menuName = "ChambouleTout/New ChallengesListDef")]
public class ChallengesListDef : ScriptableObject
{
    public string title;
    public List<ChallengeDef> challenges;
}
