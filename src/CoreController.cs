/*
 * Runs one level of a ball-throwing game as a sequence of sections. Each section is built under
 * instanceCont and waits through a pre-delay, then is played until it reports its end, its balls
 * run out or its time limit passes. Warmup or StartChallenge builds section 0 and Go starts it.
 * From there Update moves GameState from SECTION_TRANSITION_IN to STARTED, and after an ended
 * section through SECTION_TRANSITION_OUT to the next section or to LEVEL_TRANSITION. Throw, Aim
 * and StartFireMode are the input entry points into FireBall and ThrowBall. Score, ball counts and
 * the explosive and machine-gun state are shared fields that Update reads to drive the crate
 * visuals and game over.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;

using TORVEVIK.UnityToolkit.Vibration;

/// <summary>
/// A MonoBehaviour, so Unity calls Awake and Update on its own; every other step starts from
/// outside callers or from Update.
/// </summary>
public class CoreController : MonoBehaviour {
    /// <summary>
    /// Raised by SectionEnded with the active challenge once that challenge's last section is
    /// cleared.
    /// </summary>
    public class ChallengeEvent : UnityEvent<ChallengeDef> {}
    [HideInInspector]
    public ChallengeEvent onChallengeSucceed = new ChallengeEvent();

    /// <summary>
    /// Raised by IncScore with the points added, the transform they came from (null for the
    /// leftover-ball bonus), and whether the points count as a bonus.
    /// </summary>
    public class ScoreEvent : UnityEvent<int, Transform, bool> {}
    [HideInInspector]
    public ScoreEvent onScore = new ScoreEvent();

    /// <summary>
    /// Carries the count that WinCurrencies also passes to the CurrencySpawner.
    /// </summary>
    public class WinCurrencyEvent : UnityEvent<int> {}
    [HideInInspector]
    public WinCurrencyEvent onWinCurrency = new WinCurrencyEvent();

    /// <summary>
    /// Update leaves SECTION_TRANSITION_IN and SECTION_TRANSITION_OUT by itself once nextStateTime
    /// has passed. WARMUP, LEVEL_TRANSITION and GAME_OVER are left only through outside calls such
    /// as Go, Warmup or Continue.
    /// </summary>
    public enum GameState {
        WARMUP,
        STARTED,
        SECTION_TRANSITION_OUT,
        SECTION_TRANSITION_IN,
        LEVEL_TRANSITION,
        GAME_OVER,
    }

    [SerializeField]
    public CoreDef coreDef;
    [SerializeField]
    private Transform instanceCont;
    [SerializeField]
    private Transform throwOrigin;

    [SerializeField]
    private float delayPreSection;
    [SerializeField]
    private float delayPostSection;
    [SerializeField]
    private float delayPostSectionLast;

    [SerializeField]
    private Animator camAnimator;
    [SerializeField]
    public Camera cam;
    [SerializeField]
    private GameObject canonCont;

    [SerializeField]
    private FX endSectionFx;
    [SerializeField]
    private FX endLevelFx;

    [SerializeField]
    private FX shootFx;
    [SerializeField]
    private FX shootFx2;

    [SerializeField]
    private Transform fxShootCont;

    /// <summary>
    /// Parent for the second shoot effect; the first plays under fxShootCont.
    /// </summary>
    [SerializeField]
    private Transform CanonBefore;

    [SerializeField]
    private GameObject ballsInCrate;
    /// <summary>
    /// Update shows entry i only while RemainingBallCount &gt; i, so with 3 balls left entries 0 to
    /// 2 are on.
    /// </summary>
    [SerializeField]
    private GameObject[] ballList;
    [SerializeField]
    private GameObject rightChestDefault;
    [SerializeField]
    private GameObject extraBallsInCrate;
    /// <summary>
    /// Update toggles entry i of this array and of extraBallListRightCanon together, each on while
    /// ExtraBallCount &gt; i.
    /// </summary>
    [SerializeField]
    private GameObject[] extraBallList;
    [SerializeField]
    private FireMode fireMode;

    /// <summary>
    /// Used while FEAT_CANON_RIGHT is active: InitCanonPos moves the canon container to
    /// rightCanonPos and GetThrowOrigin returns rightCanonthrowOrigin.
    /// </summary>
    [Header("Right canon")]
    [SerializeField]
    private Transform defaultCanonPos;
    [SerializeField]
    private Transform rightCanonPos;
    [SerializeField]
    private Transform rightCanonthrowOrigin;
    [SerializeField]
    private Transform rightCanonExtraChest;
    [SerializeField]
    private GameObject rightChestRightCanon;
    [SerializeField]
    private GameObject[] extraBallListRightCanon;

    [HideInInspector]
    public UnityEvent onGameStarted;
    [HideInInspector]
    public UnityEvent onGameContinued;
    [HideInInspector]
    public UnityEvent onSectionEnded;
    [HideInInspector]
    public UnityEvent onSectionStarted;
    [HideInInspector]
    public UnityEvent onLevelStarted;
    [HideInInspector]
    public UnityEvent onGameOver;
    [HideInInspector]
    public UnityEvent onGameEnded;
    [HideInInspector]
    public UnityEvent onThrowBall;
    [HideInInspector]
    public UnityEvent onThrowExtraBall;

    /// <summary>
    /// Set only by SetCanonPrefab; FireBall calls Shoot and SetDir on it, so a canon must exist
    /// before the first throw.
    /// </summary>
    public Canon CurrentCanon { get; private set; }

    /// <summary>
    /// ResetSection rebuilds from this prefab, and CreateCurrentSection records it so later draws
    /// in the level skip it.
    /// </summary>
    private Section currentSectionPrefab;

    public int CurrentLevelIdx { get; private set; }
    public int CurrentSectionIdx { get; private set; }
    /// <summary>
    /// With 10 sections this is true at index 9; a bonus section counts, so in a bonus level the
    /// boss is not the last section.
    /// </summary>
    public bool IsLastSection => CurrentSectionIdx == GetLevelSectionCount() - 1;

    /// <summary>
    /// Uses the 1-based level number: with bonusEveryXLevel = 5, level indexes 4, 9 and 14 have a
    /// bonus. While the feature is on, a bonusEveryXLevel of 0 throws DivideByZeroException.
    /// </summary>
    public bool LevelHasBonus => BonusEnabled && ((CurrentLevelIdx + 1) % coreDef.bonusEveryXLevel == 0);
    /// <summary>
    /// A bonus level always puts its bonus in the last slot.
    /// </summary>
    public bool IsBonusSection {
        get {
            if (!LevelHasBonus) {
                return false;
            }
            return CurrentSectionIdx == GetLevelSectionCount() - 1;
        }
    }

    public bool BonusEnabled => UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_BONUS);

    /// <summary>
    /// -1 means the level has no bonus section.
    /// </summary>
    public int BonusSectionIdx {
        get {
            if (!LevelHasBonus) {
                return -1;
            }
            return GetLevelSectionCount() - 1;
        }
    }

    public bool IsBossSection {
        get {
            return CurrentSectionIdx == BossSectionIdx;
        }
    }

    /// <summary>
    /// The boss is last, or one before the bonus: with 10 sections it sits at index 9, or at index
    /// 8 in a bonus level.
    /// </summary>
    public int BossSectionIdx {
        get {
            if (!LevelHasBonus) {
                return GetLevelSectionCount() - 1;
            }
            return GetLevelSectionCount() - 2;
        }
    }

    /// <summary>
    /// Time.time at which Update leaves a transition state; SectionStarted and SectionEnded set it.
    /// </summary>
    private float nextStateTime;

    /// <summary>
    /// Throw and Update treat a negative ballCount as unlimited balls.
    /// </summary>
    public int MaxBallCount => CurrentSection == null ? 0 : CurrentSection.ballCount;
    public int RemainingBallCount { get; private set; }
    /// <summary>
    /// Set true for each new section and false by AddBallCount, so the reward is marked as taken
    /// once per section.
    /// </summary>
    public bool IsShowAddBallCountBtn {get; private set;}
    /// <summary>
    /// CreateSection adds the previous section's leftover balls to this count. Each normal shot
    /// made while it is above zero also fires one extra ball and spends one.
    /// </summary>
    public int ExtraBallCount { get; private set; }
    /// <summary>
    /// Starts the lastBallDelay grace period once balls run out. Update refreshes it every frame
    /// while OnFire, so the grace period only counts after fire mode ends.
    /// </summary>
    public float lastBallThrowTime { get; private set; }
    public float sectionStartTime { get; private set; }
    /// <summary>
    /// -1 until the first ball after activation; durationMax is measured from this time.
    /// </summary>
    public float firstBallTime { get; private set; }

    public GameState CurrentState { get; private set; }

    public int Score { get; private set; }
    public int LastBonusScore { get; private set; }

    /// <summary>
    /// Cleared only by Warmup, so a level attempt gets one continue.
    /// </summary>
    public bool ContinueUsed { get; private set; }

    /// <summary>
    /// Set by the bomb pickup; the next FireDefault shot is explosive and on fire, then the flag
    /// clears.
    /// </summary>
    public bool NextIsExplosing { get; private set; }
    /// <summary>
    /// While above zero, Throw and Update fire machine-gun balls, which do not spend
    /// RemainingBallCount.
    /// </summary>
    public int MachineGunBallCount { get; private set; }
    private float nextMachineGunBallTime;

    private float nextAutofireTime;
    private Vector3 currentAimDir;

    /// <summary>
    /// When set, ThrowBall spawns this prefab instead of coreDef.throwedObjPrefab.
    /// </summary>
    public ThrowedObject OverrideBall { get; set; }

    public bool ForceFireMode { get; set; }

    /// <summary>
    /// Filled by target kills and leftover balls. Reset by StartFireMode and GameOver, and by
    /// Warmup unless FEAT_FIRE_MODE_NO_RESET is active.
    /// </summary>
    public int FireModeScore { get; private set; }
    /// <summary>
    /// With an unlock score of 100, fire mode is ready once kills and bonuses reach 100 or more.
    /// </summary>
    public bool FireModeReady => (FireModeScore >= CurrentFireModeDef.fireModeUnlockScore);
    public FireModeDef CurrentFireModeDef {
        get {
            if (UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_FIRE_HARDER)) {
                return coreDef.fireModeHarder;
            }
            return coreDef.fireModeDefault;
        }
    }

    /// <summary>
    /// The same condition drives fireMode's visual in Update.
    /// </summary>
    public bool OnFire => NextIsExplosing || MachineGunBallCount > 0 || ForceFireMode;

    public Section CurrentSection { get; private set; }

    /// <summary>
    /// When true, FireDefault leaves RemainingBallCount unchanged.
    /// </summary>
    public bool CheatInfiniteBalls { get; set; }

    /// <summary>
    /// Unseeded, so pickup spawn rolls differ between runs, unlike section draws.
    /// </summary>
    private System.Random random;
    /// <summary>
    /// DrawSection adds the section index to this seed, so a given seed always reaches the draw
    /// with the same generator seed for each slot.
    /// </summary>
    private int levelSeed;

    private LevelDef currentLevelDef;
    /// <summary>
    /// Prefabs used so far in this level; cleared when section 0 is built.
    /// </summary>
    private List<Section> levelPreviousSection = new List<Section>();

    /// <summary>
    /// Non-null during a challenge. Sections then come from the challenge list, pickups don't
    /// spawn, the score multiplier is 1 and CanContinue returns false.
    /// </summary>
    public ChallengeDef CurrentChallenge { get; private set; }

    /// <summary>
    /// With bigBossEveryXLevel = 3, level indexes 2, 5 and 8 qualify.
    /// </summary>
    public bool IsBigBossXLevel()
    {
        return ((CurrentLevelIdx + 1) % coreDef.bigBossEveryXLevel) == 0;
    }

    public bool IsBigBoss()
    {
        return IsBossSection && IsBigBossXLevel();
    }

    /// <summary>
    /// The fallback of 10 applies only while neither a challenge nor a level def is set.
    /// </summary>
    public int GetLevelSectionCount()
    {
        if (CurrentChallenge != null) {
            return CurrentChallenge.sections.Count;
        }
        if (currentLevelDef != null) {
            return currentLevelDef.sectionCount;
        }
        return 10;
    }

    /// <summary>
    /// FEAT_NEW_FIRST_LEVELS swaps the whole level list that SetCurrentLevelIdx indexes.
    /// </summary>
    private List<LevelDef> GetLevelList()
    {
        if (!UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_NEW_FIRST_LEVELS)) {
            return coreDef.defaultLevels;
        }
        return coreDef.newFirstLevels;
    }

    public void Awake()
    {
        ForceFireMode = false;
        OverrideBall = null;
        random = new System.Random();
        CheatInfiniteBalls = false;
        FireModeScore = 0;
    }

    /// <summary>
    /// Resets per-section runtime state and destroys everything under instanceCont. Score, ball
    /// counts, level index and challenge are kept; Warmup clears what it needs.
    /// </summary>
    public void Quit()
    {
        CurrentState = GameState.WARMUP;
        CurrentSectionIdx = 0;
        CurrentSection = null;
        currentSectionPrefab = null;
        NextIsExplosing = false;
        MachineGunBallCount = 0;
        nextAutofireTime = 0f;
        Cleanup();
        InitCanonPos();
    }

    /// <summary>
    /// An index past the end reuses the last entry: idx 12 in a 10-level list takes entry 9.
    /// CurrentLevelIdx keeps 12, so multipliers and bonus or boss cycles keep advancing. An empty
    /// list throws.
    /// </summary>
    public void SetCurrentLevelIdx(int idx, int seed)
    {
        CurrentLevelIdx = idx;
        levelSeed = seed;
        var levels = GetLevelList();

        if (idx >= levels.Count) {
            currentLevelDef = levels[levels.Count-1];
        } else {
            currentLevelDef = levels[idx];
        }
    }

    private bool IsCanonVisible() {
        return true;
    }

    /// <summary>
    /// Must run after SetCurrentLevelIdx, or after the challenge is set, because
    /// CreateCurrentSection reads currentLevelDef or CurrentChallenge. Quit sets CurrentSectionIdx
    /// to 0, so this builds the first section.
    /// </summary>
    public void Warmup()
    {
        canonCont.gameObject.SetActive(IsCanonVisible());

        Quit();
        Score = 0;
        if (!UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_FIRE_MODE_NO_RESET)) {
            FireModeScore = 0;
        }
        RemainingBallCount = 0;
        ExtraBallCount = 0;
        ContinueUsed = false;
        NextIsExplosing = false;
        MachineGunBallCount = 0;
        nextAutofireTime = 0f;
        // The state stays WARMUP, which Update never leaves by itself, so play waits for Go.
        CreateCurrentSection();
        onLevelStarted.Invoke();
    }

    /// <summary>
    /// Update activates the section once coreDef.delayPreSection has passed.
    /// </summary>
    public void Go()
    {
        onGameStarted.Invoke();
        SectionStarted();
    }

    [ContextMenu("RESET LEVEL")]
    public void Restart()
    {
        Warmup();
        Go();
    }

    [ContextMenu("RESET SECTION")]
    public void ResetSection() {
        RemainingBallCount = 0;
        ExtraBallCount = 0;
        MachineGunBallCount = 0;
        nextAutofireTime = 0f;
        Cleanup();
        CreateSection(currentSectionPrefab);
        SectionStarted();
    }

    /// <summary>
    /// Like ResetSection but with any prefab, which also becomes currentSectionPrefab.
    /// </summary>
    public void TestSection(Section section) {
        RemainingBallCount = 0;
        ExtraBallCount = 0;
        MachineGunBallCount = 0;
        nextAutofireTime = 0f;
        Cleanup();
        CreateSection(section);
        SectionStarted();
    }

    /// <summary>
    /// Priority runs: challenge list, then the level's forced section at this index, then boss,
    /// bonus and basic draws. A forced section therefore replaces even a boss or bonus slot.
    /// </summary>
    public void CreateCurrentSection()
    {
        if (CurrentSectionIdx == 0) {
            levelPreviousSection.Clear();
        }
        if (CurrentChallenge != null) {
            var section = CurrentChallenge.sections[CurrentSectionIdx];
            CreateSection(section);
        } else if (currentLevelDef.forcedSections.Count > CurrentSectionIdx) {
            var section = currentLevelDef.forcedSections[CurrentSectionIdx];
            CreateSection(section);
        } else if (IsBossSection) {
            CreateBossSection();
        } else if (IsBonusSection) {
            CreateBonusSection();
        } else {
            CreateBasicSection();
        }
        // Forced and challenge sections are recorded too, so a later draw in the level cannot
        // repeat them.
        levelPreviousSection.Add(currentSectionPrefab);
    }

    /// <summary>
    /// Filters a copy, so the pool list itself is left unchanged. For example, seed 1000 at section
    /// index 3 always draws with Random(1003).
    /// </summary>
    private Section DrawSection(List<SectionPoolElem> pool) {
        var poolCopy = new List<SectionPoolElem>(pool);
        // Drops every entry whose prefab was already used earlier in this level.
        poolCopy.RemoveAll((elem)=>{
            var section = elem.element;
            if (!levelPreviousSection.Contains(section)) {
                return false;
            }
            return true;
        });
        return RandomPoolUtils.DrawElementFromPool<SectionPoolElem, Section>(new System.Random(levelSeed + CurrentSectionIdx), poolCopy);
    }

    public void CreateBasicSection()
    {
        var section = DrawSection(coreDef.basicSections);
        CreateSection(section);
    }

    public void CreateBossSection()
    {
        // Big-boss sections are drawn only for the boss slot of every bigBossEveryXLevel-th level.
        var sections = IsBigBoss() ? coreDef.bigBossSections : coreDef.bossSections;
        var section = DrawSection(sections);
        CreateSection(section);
    }

    public void CreateBonusSection()
    {
        UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_BONUS_TINF);
        UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_BONUS_BINF);
        var sections = coreDef.bonus_Chest_Sections;

        var section = DrawSection(sections);
        CreateSection(section);
    }

    /// <summary>
    /// Leftover balls move into ExtraBallCount before RemainingBallCount takes the new ballCount: 2
    /// left plus 3 extras gives 5 extras. SectionEnded zeroes leftovers unless FEAT_EXTRA_BALLS is
    /// active, which is how that feature carries balls over.
    /// </summary>
    public void CreateSection(Section prefab)
    {
        currentSectionPrefab = prefab;
        ExtraBallCount += RemainingBallCount;
        CurrentSection = prefab.InstantiatePrefab(instanceCont);
        CurrentSection.name = prefab.name;
        CurrentSection.gameObject.SetActive(true);
        CurrentSection.Setup(coreDef);
        CurrentSection.Warmup();
        RemainingBallCount = CurrentSection.ballCount;
        IsShowAddBallCountBtn = true;
        MachineGunBallCount = 0;
        nextAutofireTime = 0f;

        // Each new instance's targets get one listener, so every death scores once; a C# foreach
        // variable is fresh per iteration, so each lambda keeps its own target.
        var targets = CurrentSection.GetComponentsInChildren<HitTarget>();
        foreach (var target in targets) {
            target.onDeath.AddListener(()=>OnTargetDeath(target));
        }

        TrySpawnBombPickup();
        TrySpawnMachineGun();
    }

    /// <summary>
    /// Outside challenges, spawns with probability bombBallSpawnChanceDefault; at 0.25 about one
    /// section in four. With FEAT_FIRE_BALL_SLOW_CHANCE_100_BOSS it spawns on the last section
    /// every time and never elsewhere.
    /// </summary>
    private void TrySpawnBombPickup()
    {
        if (CurrentChallenge == null) {
            var chance = coreDef.bombBallSpawnChanceDefault;
            if (UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_FIRE_BALL_SLOW_CHANCE_100_BOSS)) {
                chance = IsLastSection ? 1f : 0f;
            }
            if (random.NextDouble() < chance) {
                var bombPickup = coreDef.bombBallPickup
                    .InstantiatePrefab(instanceCont);
                bombPickup.gameObject.SetActive(true);
                bombPickup.onPickup.AddListener(()=>OnPickupBomb(bombPickup));
            }
        }
    }

    /// <summary>
    /// Rolls separately from the bomb, with the same chance value and its own feature switch, so
    /// both pickups can appear in one section.
    /// </summary>
    private void TrySpawnMachineGun()
    {
        if (CurrentChallenge == null) {
            var chance = coreDef.bombBallSpawnChanceDefault;
            if (UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_MACHINE_GUN_CHANCE_100_BOSS)) {
                chance = IsLastSection ? 1f : 0f;
            }
            if (random.NextDouble() < chance) {
                var machineGunPickup = coreDef.machineGunPickup
                    .InstantiatePrefab(instanceCont);
                machineGunPickup.gameObject.SetActive(true);
                machineGunPickup.onPickup.AddListener(()=>OnPickupMachineGun(machineGunPickup));
            }
        }
    }

    private void IncScore(int inc, Transform obj, bool bonus)
    {
        Score += inc;
        onScore.Invoke(inc, obj, bonus);
    }

    /// <summary>
    /// Target points are flat, unlike pickups and leftover balls, which scale with
    /// GetScoreMultiplier.
    /// </summary>
    private void OnTargetDeath(HitTarget target)
    {
        IncScore(coreDef.targetScore, target.transform, false);
        FireModeScore += CurrentFireModeDef.fireModeTargetScore;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children are still present for the rest
    /// of the current frame.
    /// </summary>
    public void Cleanup()
    {
        foreach (Transform t in instanceCont) {
            GameObject.Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Level index 4 gives a multiplier of 5.
    /// </summary>
    private int GetScoreMultiplier()
    {
        if (CurrentChallenge == null) {
            return CurrentLevelIdx + 1;
        }
        return 1;
    }

    /// <summary>
    /// Gives one ball back and arms an explosive shot. With pickupScoreBase 50 and
    /// pickupScoreLevelMul 10 at level index 2, the score is 50 + 10 * 3 = 80.
    /// </summary>
    private void OnPickupBomb(BombBallPickup pickup)
    {
        RemainingBallCount += 1;
        NextIsExplosing = true;
        var score = coreDef.pickupScoreBase + (coreDef.pickupScoreLevelMul * GetScoreMultiplier());
        IncScore(score, pickup.transform, true);
    }

    /// <summary>
    /// A nextMachineGunBallTime of -1 keeps Update from firing until the next Throw, which fires
    /// one ball and schedules the rest.
    /// </summary>
    private void OnPickupMachineGun(BombBallPickup pickup)
    {
        var score = coreDef.pickupScoreBase + (coreDef.pickupScoreLevelMul * GetScoreMultiplier());
        IncScore(score, pickup.transform, true);
        MachineGunBallCount = coreDef.machineGunBallCount;
        nextMachineGunBallTime = -1;
    }

    /// <summary>
    /// Update calls this when the section reports its end, or on timeout when winOnTimeout is set.
    /// The post delay is the level delay on the last section, else the boss delay when the section
    /// has a Boss, else the section delay, plus the section's addPostDelay.
    /// </summary>
    public void SectionEnded()
    {
        VibrationManager.Vibrate(VibrationManager.VibrationType.WinFail);
        CurrentSection.End();
        CurrentState = GameState.SECTION_TRANSITION_OUT;
        var delay = IsLastSection ? coreDef.delayPostLevel : (CurrentSection.Boss != null ? coreDef.delayPostBoss : coreDef.delayPostSection);
        delay += CurrentSection.addPostDelay;
        nextStateTime = Time.time + delay;

        if (RemainingBallCount > 0) {
            // With 3 balls left, extraBallScoreLevelMul 10 and level index 1, the bonus is 3 * 10
            // * 2 = 60.
            LastBonusScore = RemainingBallCount * coreDef.extraBallScoreLevelMul * GetScoreMultiplier();
            IncScore(LastBonusScore, null, true);
            FireModeScore += RemainingBallCount * CurrentFireModeDef.fireModeExtraBallScore;
            // Kept balls become extra balls in CreateSection.
            if (!HasExtraBall()) {
                RemainingBallCount = 0;
            }
        } else {
            LastBonusScore = 0;
        }
        WinCurrencies();

        onSectionEnded.Invoke();

        endSectionFx.PlayInstance(instanceCont, transform);

        // The index only advances in StartNextSection, so IsLastSection still refers to the
        // section that just ended.
        if (IsLastSection && CurrentChallenge != null) {
            onChallengeSucceed.Invoke(CurrentChallenge);
        }
    }

    /// <summary>
    /// Without a CurrencySpawner child, neither the event nor the spawn happens.
    /// </summary>
    public void WinCurrencies()
    {
        var spawner = GetComponentInChildren<CurrencySpawner>();
        if (spawner != null) {
            var count = CurrentChallenge != null ? coreDef.winEventCurrenciesCount : coreDef.winLevelCurrenciesCount;
            onWinCurrency.Invoke(count);
            spawner.Spawn(coreDef, count);
        }
    }

    /// <summary>
    /// After the last section the state becomes LEVEL_TRANSITION, which Update does not leave on
    /// its own.
    /// </summary>
    public void StartNextSection()
    {
        Cleanup();
        if (IsLastSection) {
            CurrentState = GameState.LEVEL_TRANSITION;
            onGameEnded.Invoke();
        } else {
            CurrentSectionIdx++;
            StartCurrentSection();
        }
    }

    private void StartCurrentSection()
    {
        CreateCurrentSection();
        CheckOnBoarding();
        SectionStarted();
    }

    /// <summary>
    /// Fills the fire-mode score on level index 0's second section, so fire mode can be tried at
    /// once.
    /// </summary>
    private void CheckOnBoarding()
    {
        if (UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_ONBOARDING)) {
            if (CurrentLevelIdx == 0 && CurrentSectionIdx == 1) {
                FireModeScore = CurrentFireModeDef.fireModeUnlockScore;
            }
        }
    }

    private void SectionStarted()
    {
        CurrentState = GameState.SECTION_TRANSITION_IN;
        nextStateTime = Time.time + coreDef.delayPreSection;
        onSectionStarted.Invoke();
    }

    /// <summary>
    /// Resetting firstBallTime makes any time limit wait for the first shot.
    /// </summary>
    public void ActivateSection()
    {
        CurrentState = GameState.STARTED;
        CurrentSection.Activate();
        sectionStartTime = Time.time;
        firstBallTime = -1f;
    }

    /// <summary>
    /// Ignored outside STARTED. The machine gun takes precedence over normal shots. A negative
    /// ballCount allows shots with no balls left, and autoFire sections also schedule repeats.
    /// </summary>
    public void Throw(Vector3 dir)
    {
        if (CurrentState == GameState.STARTED) {
            if (MachineGunBallCount > 0) {
                FireMachineGun(dir);
                nextMachineGunBallTime = Time.time + coreDef.machingGunBallDelay;
            } else {
                if (RemainingBallCount > 0 || CurrentSection.ballCount < 0) {
                    if (CurrentSection.autoFire) {
                        FireAuto(dir);
                    } else {
                        FireDefault(dir);
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the last ball leaves, lastBallThrowTime starts the lastBallDelay grace period before
    /// Update can call GameOver.
    /// </summary>
    private void FireDefault(Vector3 dir)
    {
        // An explosive shot is also fired as a burning ball.
        FireBall(dir, true, NextIsExplosing, NextIsExplosing);
        if (!CheatInfiniteBalls) {
            RemainingBallCount -= 1;
        }
        if (RemainingBallCount <= 0) {
            lastBallThrowTime = Time.time;
        }
        if (NextIsExplosing) {
            NextIsExplosing = false;
        }
    }

    /// <summary>
    /// Update repeats the shot along currentAimDir every machingGunBallDelay seconds while balls
    /// remain.
    /// </summary>
    private void FireAuto(Vector3 dir)
    {
        FireDefault(dir);
        nextAutofireTime = Time.time + coreDef.machingGunBallDelay;
    }

    /// <summary>
    /// The release direction is rotated by ballDeltaRot, and the canon is aimed along it. The extra
    /// ball is rotated a further extraBallDeltaRot; machine-gun shots pass withExtra false and
    /// never spend extras.
    /// </summary>
    private void FireBall(Vector3 dir, bool withExtra, bool explosing, bool fire)
    {
        var release = Quaternion.Euler(coreDef.ballDeltaRot) * dir;
        ThrowBall(release, false, explosing, fire);
        onThrowBall.Invoke();
        CurrentCanon.Shoot();
        SetCanonRotation(release);
        UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx(shootFx, fxShootCont, instanceCont);
        UniqueInstance<CreativeAppController>.Instance.TryPlayReplacedFx(shootFx2, CanonBefore, instanceCont);

        if (withExtra && ((ExtraBallCount > 0))) {
            ExtraBallCount -= 1;
            var extraRotation = Quaternion.Euler(coreDef.extraBallDeltaRot);
            ThrowBall(extraRotation * release, true, explosing, explosing);
            onThrowExtraBall.Invoke();
        }

        // The value -1 marks "no ball thrown since activation". ActivateSection and Continue reset it.
        if (firstBallTime == -1f) {
            firstBallTime = Time.time;
        }
    }

    private void ThrowBall(Vector3 dir, bool extra, bool explosing, bool fire)
    {
        var obj = (OverrideBall != null ? OverrideBall : coreDef.throwedObjPrefab)
            .InstantiatePrefab(instanceCont);
        obj.transform.position = GetThrowOrigin().position;
        obj.Setup(extra, explosing, fire);
        obj.gameObject.SetActive(true);
        // Only the direction is kept; every ball leaves at coreDef.throwSpeed.
        var velocity = dir.normalized * coreDef.throwSpeed;
        obj.Throw(velocity);
    }

    /// <summary>
    /// Stored for the automatic and machine-gun shots that Update fires.
    /// </summary>
    public void Aim(Vector3 dir)
    {
        currentAimDir = dir;
    }

    private void FireMachineGun(Vector3 dir)
    {
        FireBall(dir, false, false, false);
        MachineGunBallCount -= 1;
        nextMachineGunBallTime = Time.time + coreDef.machingGunBallDelay;
        // The random x and y offsets accumulate on currentAimDir, so the stream drifts until the
        // next Aim call replaces the direction.
        currentAimDir += new Vector3(UnityEngine.Random.Range(coreDef.machingGunRandMin.x, coreDef.machingGunRandMax.x), UnityEngine.Random.Range(coreDef.machingGunRandMin.y, coreDef.machingGunRandMax.y));
    }

    private void GameOver()
    {
        FireModeScore = 0;
        CurrentState = GameState.GAME_OVER;
        onGameOver.Invoke();
    }

    /// <summary>
    /// Order matters: when the section ends here the state leaves STARTED, so the game-over checks
    /// below are skipped in the same frame.
    /// </summary>
    public void Update()
    {
        if (CurrentState == GameState.STARTED && CurrentSection != null) {
            if (CurrentSection.IsEnded()) {
                SectionEnded();
            }
        }

        if (OnFire) {
            lastBallThrowTime = Time.time;
        }

        if (CurrentState == GameState.STARTED) {
            // Applies only to sections with a limited, positive ball count.
            if (RemainingBallCount <= 0 && CurrentSection.ballCount > 0) {
                if (Time.time - lastBallThrowTime > coreDef.lastBallDelay) {
                    GameOver();
                }
            }
            // A durationMax of 0 or less disables the limit, and the firstBallTime > 0 check skips
            // the -1 marker. With durationMax 20 and a first shot at 5 s, the limit hits after 25
            // s.
            if (CurrentSection.durationMax > 0f && firstBallTime > 0f && Time.time - firstBallTime > CurrentSection.durationMax) {
                if (CurrentSection.winOnTimeout) {
                    SectionEnded();
                } else {
                    GameOver();
                }
            }
            // A value of -1 waits for Throw to start the volley.
            if (MachineGunBallCount > 0 && nextMachineGunBallTime > 0f && nextMachineGunBallTime <= Time.time) {
                FireMachineGun(currentAimDir);
            }
            if (CurrentSection.autoFire && nextAutofireTime > 0f && nextAutofireTime <= Time.time && (RemainingBallCount > 0 || CurrentSection.ballCount < 0)) {
                FireAuto(currentAimDir);
            }
        } else if (CurrentState == GameState.SECTION_TRANSITION_IN && Time.time >= nextStateTime) {
            ActivateSection();
        } else if (CurrentState == GameState.SECTION_TRANSITION_OUT && Time.time >= nextStateTime) {
            StartNextSection();
        }

        // The camera animator's Warmup flag is on only during WARMUP.
        camAnimator.SetBool("Warmup", CurrentState == GameState.WARMUP);

        ballsInCrate.SetActive(RemainingBallCount > 0);
        extraBallsInCrate.SetActive(ExtraBallCount > 0);

        fireMode.SetOn(NextIsExplosing || MachineGunBallCount > 0 || ForceFireMode);

        for (int i = 0; i < ballList.Length; i++) {
            ballList[i].SetActive(RemainingBallCount > i);
        }
        for (int i = 0; i < extraBallList.Length; i++) {
            extraBallList[i].SetActive(ExtraBallCount > i);
            extraBallListRightCanon[i].SetActive(ExtraBallCount > i);
        }
    }

    /// <summary>
    /// A continue is offered once per level attempt and never during a challenge.
    /// </summary>
    public bool CanContinue()
    {
        return CurrentState == GameState.GAME_OVER && !ContinueUsed && CurrentChallenge == null;
    }

    public void Continue()
    {
        // Continue adds balls rather than setting them, and it returns straight to STARTED without
        // any transition delay. The section timer starts again with the next ball.
        RemainingBallCount += coreDef.continueBallCount;
        firstBallTime = -1f;
        CurrentState = GameState.STARTED;
        onGameContinued.Invoke();
        ContinueUsed = true;
    }

    /// <summary>
    /// The flag only records that the reward was taken for this section.
    /// </summary>
    public void AddBallCount()
    {
        RemainingBallCount += coreDef.videoAddBallCount;
        IsShowAddBallCountBtn = false;
    }

    public void TestNextExploding()
    {
        NextIsExplosing = true;
    }

    /// <summary>
    /// Same effect as the machine-gun pickup, without its score.
    /// </summary>
    public void TestMachineGun()
    {
        MachineGunBallCount = coreDef.machineGunBallCount;
        nextMachineGunBallTime = -1;
    }

    /// <summary>
    /// Spends the whole fire-mode score, not just the unlock amount.
    /// </summary>
    public void StartFireMode()
    {
        if (CurrentState == GameState.STARTED && FireModeReady) {
            TestMachineGun();
            FireModeScore = 0;
        }
    }

    public bool IsRightCanon() {
        return UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_CANON_RIGHT);
    }

    public bool HasExtraBall() {
        return UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_EXTRA_BALLS);
    }

    /// <summary>
    /// Replaces any previous canon under canonCont.
    /// </summary>
    public void SetCanonPrefab(Canon canonPrefab) {
        foreach (Transform child in canonCont.transform) {
            GameObject.Destroy(child.gameObject);
        }
        CurrentCanon = canonPrefab.InstantiatePrefab(canonCont.transform);
        CurrentCanon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the canon and shows the extra-ball chest on the matching side, only while
    /// FEAT_EXTRA_BALLS is active.
    /// </summary>
    private void InitCanonPos() {
        if (IsRightCanon()) {
            canonCont.transform.position = rightCanonPos.position;
            rightChestDefault.SetActive(false);
            rightChestRightCanon.SetActive(HasExtraBall());
        } else {
            canonCont.transform.position = defaultCanonPos.position;
            rightChestDefault.SetActive(HasExtraBall());
            rightChestRightCanon.SetActive(false);
        }
    }

    /// <summary>
    /// For the right canon, the offset between the two canon positions is subtracted from the
    /// direction before aiming.
    /// </summary>
    private void SetCanonRotation(Vector3 launchDir) {
        if (IsRightCanon()) {
            var delta = rightCanonPos.position - defaultCanonPos.position;
            launchDir -= delta;
        }
        CurrentCanon.SetDir(launchDir);
    }

    private Transform GetThrowOrigin() {
        if (IsRightCanon()) {
            return rightCanonthrowOrigin;
        }
        return throwOrigin;
    }

    /// <summary>
    /// The challenge is set before Warmup because section count and section source are read from
    /// it. CurrentLevelIdx is left as it was.
    /// </summary>
    public void StartChallenge(ChallengeDef challenge)
    {
        CurrentChallenge = challenge;
        Warmup();
        Go();
    }

    /// <summary>
    /// Only clears the reference; level sections return with the next Warmup.
    /// </summary>
    public void ClearChallenge()
    {
        CurrentChallenge = null;
    }
}
