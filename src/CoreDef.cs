/*
 * Holds the core gameplay tuning as one asset: level layout, delays, pickups, fire mode, throw
 * physics, continues, currency rewards, level lists, section pools and scoring. Other code reads
 * it directly; for example, FireModeButton divides by machineGunBallCount and CurrencySpawner
 * spawns currencyPrefab. The section pools are lists of SectionPoolElem grouped by kind, and
 * GetAllSections flattens most of them into plain Section references.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "CoreGameDef", menuName = "ChambouleTout/New Core Game Def")]
public class CoreDef : ScriptableObject
{
    /// <summary>
    /// Every section folder path is built on this base, so "Default" resolves to
    /// "Assets/Prefabs/Sections/Default".
    /// </summary>
    public static readonly string SectionBaseDir = "Assets/Prefabs/Sections/";

    public static readonly string SectionDefaultDir = SectionBaseDir + "Default";
    public static readonly string SectionBossDir = SectionBaseDir + "Boss";
    public static readonly string SectionBigBossDir = SectionBaseDir + "BossHeads";
    public static readonly string SectionBonus_Tinf_Binf_Dir = SectionBaseDir + "Bonus_Tinf_Binf";
    public static readonly string SectionBonus_Tinf_Dir = SectionBaseDir + "Bonus_Tinf";
    public static readonly string SectionBonus_Binf_Dir = SectionBaseDir + "Bonus_Binf";
    public static readonly string SectionBonus_Chest = SectionBaseDir + "Bonus_Chest";
    
    // Level section/sequence/timings
    [Space]
    public int levelSectionCount;
    public int bonusEveryXLevel;
    public int bigBossEveryXLevel;

    [Space]
    public float lastBallDelay;
    public float delayPreSection;
    public float delayPostSection;
    public float delayPostLevel;
    public float delayPostBoss;
    
    // Pickups
    [Space]
    public ThrowedObject throwedObjPrefab;
    
    [Space]
    public float bombBallSpawnChanceDefault;
    public BombBallPickup bombBallPickup;
    
    [Header("Machine gun")]
    public BombBallPickup machineGunPickup;
    /// <summary>
    /// Used by FireModeButton as the full value of the machine-gun gauge: with 5 and 2 balls left,
    /// the gauge shows 0.4.
    /// </summary>
    public int machineGunBallCount = 5;
    public float machingGunBallDelay = 0.1f;
    public Vector2 machingGunRandMin;
    public Vector2 machingGunRandMax;
    
    // Fire Mode
    [Header("Fire Mode")]
    public int fireModeUnlockScore;
    public int fireModeExtraBallScore;
    public int fireModeTargetScore;
    public FireModeDef fireModeDefault;
    public FireModeDef fireModeHarder;

    
    // Launch physic
    [Header("Launch physic")]
    public float throwSpeed;
    public Vector3 ballDeltaRot;
    public Vector3 extraBallDeltaRot;
    
    [Header("Continue")]
    public int continueBallCount;

    public float continueDuration;
    public int videoAddBallCount;
    
    // Currencies
    [Header("Currencies")]
    public Currency currencyPrefab;
    public int winLevelCurrenciesCount;
    public int winEventCurrenciesCount;
    
    // Levels
    [Header("Levels")]
    [FormerlySerializedAs("oldLevels")]
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<LevelDef> defaultLevels;

    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<LevelDef> newFirstLevels;

    // Sections
    [Header("Sections")]
    [Header("DO NOT MANNUALY EDIT ")]
    [Header("Right click / refresh section")]
    [TableList(IsReadOnly = true), PropertyOrder(2)]
    public List<SectionPoolElem> basicSections;

    [TableList(IsReadOnly = true), PropertyOrder(3)]
    public List<SectionPoolElem> bossSections;

    [TableList(IsReadOnly = true), PropertyOrder(4)]
    public List<SectionPoolElem> bigBossSections;
    
    [TableList(IsReadOnly = true), PropertyOrder(5)]
    public List<SectionPoolElem> bonus_Tinf_BInf_Sections;

    [TableList(IsReadOnly = true), PropertyOrder(6)]
    public List<SectionPoolElem> bonus_Tinf_Sections;

    [TableList(IsReadOnly = true), PropertyOrder(7)]
    public List<SectionPoolElem> bonus_BInf_Sections;

    [PropertyOrder(7)]
    public List<SectionPoolElem> bonus_Chest_Sections;
    
    // Mass modifer
    [Header("Mass / Colors")]
    public float targetsMassModifier = 1f; 

    // Transitions
    [Header("Transitions")]
    public float groupEntryDuration = .25f;

    [Header("Scoring")]
    public int targetScore = 1;
    public int pickupScoreLevelMul = 1;
    public int pickupScoreBase = 1;
    public int extraBallScoreLevelMul = 1;

    /// <summary>
    /// Joins six pools in this order: basic, boss, big boss, then the three bonus pools. It takes
    /// each entry's element and builds a new list on every call. bonus_Chest_Sections is not part
    /// of the result. Enumerable.Concat throws if any of the six lists is null.
    /// </summary>
    public List<Section> GetAllSections()
    {
        return basicSections.Concat(bossSections)
            .Concat(bigBossSections)
            .Concat(bonus_Tinf_BInf_Sections)
            .Concat(bonus_Tinf_Sections)
            .Concat(bonus_BInf_Sections)
            .Select(sp => sp.element)
            .ToList();
    }
}
