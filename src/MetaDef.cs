/*
 * An asset holding the meta-game configuration: skin tables, saga map zones, challenges and their
 * type descriptions, IAP and ad identifiers, and the creative app settings. Its lookup methods
 * turn a level index or an id into the matching zone, challenge or challenge type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu(fileName = "MetaDef", menuName = "ChambouleTout/New Meta Game Def")]
public class MetaDef : ScriptableObject
{
    [Header("Skins")]
    [Sirenix.OdinInspector.TableList]
    public List<CanonSkinDef> canonSkins;

    [Sirenix.OdinInspector.TableList]
    public List<CanonSkinDef> canonSkinsLess;

	[Sirenix.OdinInspector.TableList]
	public List<AmbianceSkinDef> ambiancesSkins;

    [Header("Saga map")]
    public int onboardingMapButtonMinLevel;
    public List<SagaMapZoneDef> mapZones;

    [Header("Challenges / Events")]
    public int onboardingChallengeButtonMinLevel;
    public List<ChallengeDef> allChallenges;
    public int challengeEventDurationSeconds;
    public List<ChallengeTypeDef> challengeTypesDef;

    [Header("IAP")]
    public string premiumIapId;

    [Header("MISC")]
    public string iosIntersitialAtLaunchAdUnit;

    [Header("Creative")]
    public CreativeAppDef creativeAppDef;

    /// Returns the matching SagaMapZoneDef for given levelIdx.
    /// Typically, a loop over mapZones.
    public SagaMapZoneDef GetSagaZoneOfLevel (int levelIdx)
    {
        // The loop adds up zone level counts, wrapping around the list, until the total passes
        // levelIdx. With counts 10 and 5, index 12 gives the second zone and index 20 wraps back
        // to the first. An empty list throws, and the list needs at least one positive count.
        var idx = 0;
        var levelCount = 0;
        SagaMapZoneDef zone = null;

        while (levelCount <= levelIdx)
        {
            zone = mapZones [idx];
            levelCount += zone.levelCount;

            idx = (idx + 1) % mapZones.Count;
        }

        return zone;
    }

    public ChallengeDef GetChallenge (string id)
    {
        // List.Find returns null when no challenge has that name.
        return allChallenges.Find (c => c.name == id);
    }

    public ChallengeTypeDef GetChallengeTypeDef (ChallengeType type)
    {
        return challengeTypesDef.Find (ct => ct.type == type);
    }

    [Serializable]
    public class ChallengeTypeDef
    {
        public ChallengeType type;
        public string titleLocKey;
        public string descLocKey;
        public Sprite icon;
    }
}
