/*
 * Runs the game's meta layer around the core gameplay controller. It listens to CoreController and
 * achievement events, keeps level, score, seed, currency, skins and tutorial flags in
 * SavedDataController, and re-broadcasts changes through its UnityEvents. When the last section
 * ends with no active challenge, the level advances, the score is reported and saved, and the
 * random ambiance pool is rebuilt. Quit rebuilds a warmed-up idle game for the current level and
 * seed. Skin access combines A/B feature flags, purchases stored by skin name and achievement
 * progress, and currency won in a run stays pending until ApplyPendingCurrency banks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Achievements;
using TORVEVIK.UnityToolkit.Vibration;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Random = System.Random;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.SDKWrapper;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using TORVEVIK.UnityToolkit.ABTests;
using TORVEVIK.UnityToolkit.Inventory;
using UnityEngine.Purchasing;
using PlayerPrefs = UnityEngine.PlayerPrefs;

/// <summary>
/// Implements IPurchaseDelegate so the SDK wrapper can report IAP initialization and purchase
/// results back here once Awake has registered this object.
/// </summary>
public class AppController : MonoBehaviour, IPurchaseDelegate
{
    /*****
     CLASSES
     ****/
    public class CanonSkinUnlockedEvent : UnityEvent<CanonSkinDef> { }
    public class AmbianceSkinUnlockedEvent : UnityEvent<AmbianceSkinDef> { }
    public class PurchaseFailedEvent : UnityEvent<PurchaseFailureReason> { }
    
    /* ***** Fields ***** */
    
    [SerializeField]
    public CoreController coreGame;
    [SerializeField]
    public SavedDataController savedDataController; 
    [SerializeField]
    public SocialController socialController;
    [FormerlySerializedAs("titlesController")]
    [SerializeField]
    public CTAchievementsController achievementsController;
    [SerializeField]
    public MetaDef metaDef;
    [SerializeField]
    public ARDirector arDirector;
    [SerializeField]
    public ChallengeEventsController challengeEventsController;
    [HideInInspector]
    public UnityEvent onGameExited;
    [HideInInspector]
    public UnityEvent onGameResult;
    [HideInInspector]
    public UnityEvent onCurrenciesChanged;
    [HideInInspector]
    public UnityEvent onLevelChanged;
    [HideInInspector]
    public UnityEvent onLevelCleared;
    [HideInInspector]
    public UnityEvent onBestScoreChanged;
    [HideInInspector]
    public UnityEvent onIapPurchase;
    [HideInInspector]
    public UnityEvent onSkinChanged;
    [HideInInspector]
    public CanonSkinUnlockedEvent onNewCanonSkinUnlocked = new CanonSkinUnlockedEvent();
    [HideInInspector]
    public AmbianceSkinUnlockedEvent onNewAmbianceSkinUnlocked = new AmbianceSkinUnlockedEvent();
    [HideInInspector]
    public UnityEvent onCanonSkinChanged;
    [HideInInspector]
    public UnityEvent onNewSkinsListChanged;
    [HideInInspector]
    public UnityEvent onIapStarted;
    [HideInInspector]
    public UnityEvent onIapSuccess;
    [HideInInspector]
    public PurchaseFailedEvent onIapFailed = new PurchaseFailedEvent();
    [HideInInspector]
    public UnityEvent onIapUpdated;

    /// <summary>
    /// Set by InitCanonSkin and SetCanonSkin. Only SetCanonSkin saves the name, and
    /// IsCurrentCanonSkin reads that saved name instead of this property.
    /// </summary>
    public CanonSkinDef CurrentCanonSkin { get; private set; }
    /// <summary>
    /// Grows through onWinCurrency during a run, is reset when a game starts, and reaches the saved
    /// inventory only through ApplyPendingCurrency.
    /// </summary>
    public int PendingCurrency { get; private set; }
    /// <summary>
    /// Limits doubling to once per run; it is cleared together with the pending amount when a game
    /// starts.
    /// </summary>
    public bool PendingCurrencyDoubled { get; private set; }
    public bool IapReady { get; private set; }
    /// <summary>
    /// Cached result of CheckShouldShowMap, read by ShouldShowMap and cleared by MapShown.
    /// </summary>
    private bool showMapNextTime;
    private Random random = new Random();
    /// <summary>
    /// Skins unlocked by achievements that still carry a "new" badge. These lists live only in
    /// memory, so they start empty on each launch.
    /// </summary>
    private List<CanonSkinDef> newCanonsSkin = new List<CanonSkinDef>();
    private List<AmbianceSkinDef> newAmbiancesSkins = new List<AmbianceSkinDef>();
    
    /* ***** MonoBehaviour Lifecycle ***** */
    
    public void Awake()
    {
        // Registers this object for the IPurchaseDelegate callbacks further down.
        DalmevanSauce.RegisterPurchaseDelegate(this);

        Application.targetFrameRate = 60;
        
        //  Register game events callback
        coreGame.onSectionEnded.AddListener(OnSectionEnded);
        coreGame.onGameOver.AddListener(OnGameOver);
        coreGame.onChallengeSucceed.AddListener(OnChallengeComplete);
        coreGame.onGameStarted.AddListener(OnGameStarted);
        coreGame.onGameEnded.AddListener(OnGameEnded);
        coreGame.onWinCurrency.AddListener(OnWinCurrency);
        
        //  Register achievements events callback
        achievementsController.onAchievementDone.AddListener(OnAchievementDone);
    }

    public void Start()
    {
        var abController = ABFeaturesController.Instance;

        if (abController.IsFeatureActive(ABFeatures.FEAT_ADS_30_30_3))
        {
            DalmevanSauce.SetInterstitialAdsDisplayConditions(30, 30, 3);
        }
        else
        {
            DalmevanSauce.SetInterstitialAdsDisplayConditions(60, 60, 3);
        }
        
        // Loads the SDK settings asset from Resources and changes its iOS at-launch interstitial
        // unit in memory, depending on FEAT_IS_AT_LAUNCH. The asset must exist, or the lines below
        // throw.
        var settings = Resources.Load<DalmevanSettings>("DalmevanSettings");

        if (abController.IsFeatureActive(ABFeatures.FEAT_IS_AT_LAUNCH))
        {
            settings.IosAdUnits.InterstitialAtLaunchAdUnit = metaDef.iosIntersitialAtLaunchAdUnit;
        }
        else
        {
            settings.IosAdUnits.InterstitialAtLaunchAdUnit = "";
        }
        
        // Skins are applied before Quit, so the warmed-up game already uses the saved canon prefab
        // and ambiance.
        InitCanonSkin();
        InitAmbianceSkin();
        
        AmbianceController.Instance.UpdateAmbiance(GetPlayerLevel());
        
        // Quit also serves as the initial setup: it prepares the core game for the current level
        // and seed without starting play.
        Quit();
    }

    /* ***** Gameplay Methods ***** */

    public void Restart()
    {
        // Level and seed are read again on each call. Without FEAT_REPLAY_SAME_LEVELS the seed is
        // new every time, so the same level index can lay out differently.
        coreGame.SetCurrentLevelIdx(GetPlayerLevel(), GetCurrentLevelSeed());
        SetSagaLevelAmbiance();
        coreGame.Restart();
    }

    public void Quit()
    {
        // Listeners are notified first. The core game is then reloaded with the level and seed,
        // any challenge is dropped, and Warmup leaves it idle. Resets, cohort changes and debug
        // level skips reuse this path.
        onGameExited.Invoke();
        
        coreGame.SetCurrentLevelIdx(GetPlayerLevel(), GetCurrentLevelSeed());
        SetSagaLevelAmbiance();
        
        coreGame.ClearChallenge();
        
        coreGame.Warmup();
    }

    public void Go()
    {
        coreGame.Go();
    }

    void OnScore()
    {
        // Only a score above the saved best is stored, but every score goes to the leaderboard.
        // Nothing is saved here. For example, with a best of 120, a score of 150 is stored and
        // raises onBestScoreChanged, while a score of 90 is only reported.
        if (coreGame.Score > GetBestScore())
        {
            savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, coreGame.Score);
            onBestScoreChanged.Invoke();
        }
        
        // Submit the latest score
        socialController.ReportScoreToLeaderboard(coreGame.Score, LeaderboardAppId.DEFAULT);
    }

    void OnSectionEnded()
    {
        if (coreGame.IsLastSection)
        {
            onLevelCleared.Invoke();
            
            // A cleared challenge level raises onLevelCleared but leaves the player level, score
            // and saved data untouched. Challenge completion is handled through
            // OnChallengeComplete.
            if (coreGame.CurrentChallenge == null)
            {
                IncLevel();
                OnScore();
                // Saving happens after IncLevel and OnScore, so the new level index, the new seed
                // and the best score are written together.
                savedDataController.SaveData();
                onLevelChanged.Invoke();
                UpdateRandomAmbiancePool();
            }
        }
    }

    void OnGameStarted()
    {
        ResetPendingCurrency();
    }

    void OnGameEnded()
    {
    }

    void OnGameOver()
    {
        // A game over records the score, but the level stays the same because IncLevel is not
        // called.
        OnScore();
        savedDataController.SaveData();
    }
    
    public int GetBestScore()
    {
        return (int) savedDataController.SavedData.inventory.GetCount(
            SavedDataTUType.BEST_SCORE_DEFAULT
        );
    }
    
    /*****
     PUBLIC METHODS
     ****/

    public void ResetData()
    {
        // Deletes every PlayerPrefs key, including the cohort override and the premium key used by
        // DisablePremium. It then clears the A/B feature cache.
        PlayerPrefs.DeleteAll();
        ABFeaturesController.Instance.ClearCache();

        // Saved data is reset before the events and Quit, so listeners and the rebuilt game see
        // the reset values.
        savedDataController.ResetData();
        challengeEventsController.Init();

        onCurrenciesChanged.Invoke();
        
        onLevelChanged.Invoke();
        UpdateRandomAmbiancePool();
        
        Quit();
        
        onCohortChanged.Invoke();
    }

    public int GetPlayerLevel()
    {
        return (int) savedDataController.SavedData.inventory.GetCount(
            SavedDataTUType.LEVEL_IDX
        );
    }

    public void IncLevel()
    {
        // Each new level gets a new saved seed. With FEAT_REPLAY_SAME_LEVELS, retries of an
        // unfinished level reuse their seed. Callers save and notify.
        savedDataController.SavedData.inventory.AddReward(
            SavedDataTUType.LEVEL_IDX,
            1
        );
        
        GenerateNewLevelSeed();
    }
    
    public void DebugNextLevel()
    {
        // Follows the same steps as clearing a level, without the score, and then calls Quit to
        // reload the idle game at the new level.
        IncLevel();
        savedDataController.SaveData();
        onLevelChanged.Invoke();
        UpdateRandomAmbiancePool();
        Quit();        
    }

    void GenerateNewLevelSeed()
    {
        var randomizer = new Random();

        // Random.Next returns a value from 0 to int.MaxValue - 1. A stored 0 is treated as unset
        // by GetCurrentLevelSeed and replaced.
        savedDataController.SavedData.lastLevelSeed = randomizer.Next();
    }
    
    int GetCurrentLevelSeed()
    {
        var abController = ABFeaturesController.Instance;
        if (abController.IsFeatureActive(ABFeatures.FEAT_REPLAY_SAME_LEVELS))
        {
            // A seed of 0 or less counts as never generated, so a new one is created. It is kept
            // in memory until the next SaveData.
            if (savedDataController.SavedData.lastLevelSeed <= 0)
            {
                GenerateNewLevelSeed();
            }

            Debug.Log("lastLevelSeed" + savedDataController.SavedData.lastLevelSeed);
            return savedDataController.SavedData.lastLevelSeed;
        }
        
        // Without the feature every call gets an unrelated seed.
        var randomizer = new Random();
        return randomizer.Next();
    }

    public bool CheckShouldShowMap()
    {      
        // Checks three conditions in priority order: the always-return flag, an active challenge,
        // then a zone change between the previous and current level. If none applies, the result
        // is false. For example, with the zone-change flag, going from level 9 in zone A to level
        // 10 in zone B gives true.
        showMapNextTime = false;
        var abController = ABFeaturesController.Instance;

        if (abController.IsFeatureActive(ABFeatures.FEAT_SAGA_MAP_COME_BACK_ALWAYS))
        {
            showMapNextTime = true;
        }
        
        else if (coreGame.CurrentChallenge != null)
        {
            showMapNextTime = true;
        }
        
        else if (abController.IsFeatureActive(ABFeatures.FEAT_SAGA_MAP_COME_BACK_MAP_CHANGE))
        {
            var level = GetPlayerLevel();
            // At level 0 this looks up level -1, for which GetSagaZoneOfLevel returns null, so
            // the map shows.
            var previousZone = metaDef.GetSagaZoneOfLevel(level - 1);
            var currentZone = metaDef.GetSagaZoneOfLevel(level);
            showMapNextTime =  previousZone != currentZone;
        }

        return showMapNextTime;
    }

    public bool ShouldShowMap()
    {
        // Returns the cached decision without checking again, so CheckShouldShowMap must run
        // first.
        return showMapNextTime;
    }
    
    public void MapShown()
    {
        showMapNextTime = false;
    }
    
    public bool HasAnythingNew()
    {
        // Only new canon skins count here; new ambiance skins do not make this true.
        return HasAnyNewSkin();
    }

    public bool IsSkinAvailable(SkinBase skin) 
    {
        // A skin with no featureOnly id is available to everyone. Otherwise it needs that A/B
        // feature to be active.
        return string.IsNullOrEmpty(skin.featureOnly) ||
               ABFeaturesController.Instance.IsFeatureActive(skin.featureOnly);
    }
    
    public bool HasAnyNewSkin()
    {
        return HasNewCanonSkin();
    }

    public bool IsSkinUnlocked(SkinBase skin)
    {
        // The checks run in order: null counts as unlocked, then a stored purchase, then either a
        // zero cost when no achievement is linked or the linked achievement being done. For
        // example, an unbought skin costing 200 with no achievement is locked.
        if (skin == null)
            return true;

        if (WasSkinPurchased(skin))
            return true;
        
        if (string.IsNullOrEmpty(skin.unlockAchievementId))
        {
            return skin.purchaseCost == 0;
        }
        
        var achDef = achievementsController.GetAchievementDef(skin.unlockAchievementId);

        if (achDef == null)
        {
            Debug.LogErrorFormat(
                "Skin {0} is linked to undefined achievement id {1}. Will never be unlocked.", 
                skin.name,
                skin.unlockAchievementId
            );
            return false;
        }
        
        // The false argument is passed straight to GetState. A null state counts as locked.
        var achState = achievementsController.GetState(achDef, false);
        
        if (achState == null)
            return false;
            
        return achievementsController.IsDone(achDef, achState);
    }

    public void GetSkinUnlockCompletionData(SkinBase skin, out int currentValue, out int targetValue)
    {
        // Fills UI progress as current/target. A purchase-only skin reports 1/1 when bought and
        // 0/1 otherwise. A broken achievement link reports 0/0. A linked achievement reports its
        // progress against targetCount, or 0 when there is no state yet.
        if (string.IsNullOrEmpty(skin.unlockAchievementId))
        {
            if (WasSkinPurchased(skin))
            {
                currentValue = 1;
                targetValue = 1;
                
                return;
            }
            
            currentValue = 0;
            targetValue = 1;
            
            return;
        }
        
        var achDef = achievementsController.GetAchievementDef(skin.unlockAchievementId);
        
        if (achDef == null)
        {
            Debug.LogErrorFormat(
                "Skin {0} is linked to undefined achievement id {1}. Will never be unlocked.", 
                skin.name,
                skin.unlockAchievementId
            );
            currentValue = 0;
            targetValue = 0;
            return;
        }
        
        var achState = achievementsController.GetState(achDef, false);

        targetValue = achDef.targetCount;
        
        if (achState == null)
        {
            currentValue = 0;
            return;
        }

        currentValue = achState.progress;
    }

    public int GetTotalSkinsCount()
    {
        // Counts ambiance and canon skins that pass IsSkinAvailable. The canon list itself depends
        // on FEAT_LESS_SKINS.
        return metaDef.ambiancesSkins.Count(s => IsSkinAvailable(s)) + GetCanonsSkinsList().Count(s => IsSkinAvailable(s));
    }
    
    public int GetUnlockedSkinsCount()
    {
        // Counts every unlocked skin in the same lists, whether or not it passes IsSkinAvailable.
        return metaDef.ambiancesSkins.Count(s => IsSkinUnlocked(s)) + GetCanonsSkinsList().Count(s => IsSkinUnlocked(s));
    }

    void OnAchievementDone(CTAchievementDef ach)
    {
        // Find marks at most one canon skin and one ambiance skin per achievement, the first match
        // in each list. onNewSkinsListChanged fires once for each list that matches.
        var newCanonSkin = GetCanonsSkinsList().Find(s => s.unlockAchievementId == ach.id);
        
        if (newCanonSkin != null)
        {
            newCanonsSkin.Add(newCanonSkin);
            onNewCanonSkinUnlocked.Invoke(newCanonSkin);
            onNewSkinsListChanged.Invoke();
        }

        var newAmbSkin = metaDef.ambiancesSkins.Find(s => s.unlockAchievementId == ach.id);

        if (newAmbSkin != null)
        {
            newAmbiancesSkins.Add(newAmbSkin);
            onNewAmbianceSkinUnlocked.Invoke(newAmbSkin);
            onNewSkinsListChanged.Invoke();
        }
    }

    public bool IsNew(CanonSkinDef canSkin)
    {
        return newCanonsSkin.Contains(canSkin);
    }

    public bool IsNew(AmbianceSkinDef ambSkin)
    {
        return newAmbiancesSkins.Contains(ambSkin);
    }
    
    public bool HasNewCanonSkin()
    {
        return newCanonsSkin.Count > 0;
    }

    public void ClearNewCanonSkins()
    {
        // After this, HasNewCanonSkin and HasAnythingNew return false.
        newCanonsSkin.Clear();
        onNewSkinsListChanged.Invoke();
    }
    
    public bool HasNewAmbianceSkin()
    {
        return newAmbiancesSkins.Count > 0;
    }

    public void ClearNewAmbiancesSkins()
    {
        newAmbiancesSkins.Clear();
        onNewSkinsListChanged.Invoke();
    }

    public bool WasSkinPurchased(SkinBase skin)
    {
        // Purchases are keyed by asset name, so renaming a skin asset loses its purchase record.
        return savedDataController.SavedData.purchasedSkins.Contains(skin.name);
    }
    
    public bool PurchaseSkin(SkinBase skin)
    {
        var tu = new SavedDataTU(SavedDataTUType.CURRENCY, skin.purchaseCost);

        // The skin name is recorded and saved only when PayCost returns true. The skin is not
        // equipped here; SetCanonSkin or SetAmbianceSkin does that.
        if (savedDataController.SavedData.inventory.PayCost(tu))
        {
            savedDataController.SavedData.purchasedSkins.Add(skin.name);
            savedDataController.SaveData();
            onSkinChanged.Invoke();
            onCurrenciesChanged.Invoke();
            return true;
        }

        return false;
    }

    public List<CanonSkinDef> GetCanonsSkinsList()
    {
        var abController = ABFeaturesController.Instance;
        // The saved canon skin and the skin counts are all resolved against the list this flag
        // selects.
        if (abController.IsFeatureActive(ABFeatures.FEAT_LESS_SKINS))
        {
            return metaDef.canonSkinsLess;
        }
        
        return metaDef.canonSkins;
    }

    public void InitCanonSkin()
    {
        // If the saved name is not in the active list, the first skin is used instead, and that
        // choice is not saved. The list must not be empty.
        CurrentCanonSkin = GetCanonsSkinsList().Find(s => s.name == savedDataController.SavedData.canonSkin);
        if (CurrentCanonSkin == null)
        {
            CurrentCanonSkin = GetCanonsSkinsList()[0];
        }
        
        coreGame.SetCanonPrefab(CurrentCanonSkin.prefab);
        AmbianceController.Instance.ForceCanonSkin(CurrentCanonSkin);
    }

    public void SetCanonSkin(CanonSkinDef def)
    {
        if (def == null)
        {
            Debug.LogError("Can not set null canon skin (and random canon skin not implemented)");
            return;
        }
        
        // Locked skins are ignored silently. An unlocked skin is applied to the core game and the
        // ambiance, then saved by name.
        if (IsSkinUnlocked(def))
        {
            CurrentCanonSkin = def;
            coreGame.SetCanonPrefab(def.prefab);
            AmbianceController.Instance.ForceCanonSkin(def);
            savedDataController.SavedData.canonSkin = def.name;
            savedDataController.SaveData();

            onCanonSkinChanged.Invoke();
            onSkinChanged.Invoke();
        }
    }

    public bool IsCurrentCanonSkin(CanonSkinDef def)
    {
        // Compares with the saved name, so a fallback chosen by InitCanonSkin does not count as
        // current until it is set explicitly.
        return def.name == savedDataController.SavedData.canonSkin;
    }

    public void InitAmbianceSkin()
    {
        var abController = ABFeaturesController.Instance;
        // With FEAT_SAGA_MAP, the ambiance follows the zone of the player's level and the saved
        // choice is ignored. Otherwise the saved skin is restored, and a name that is not found
        // falls back to the random pool, which also saves.
        if (abController.IsFeatureActive(ABFeatures.FEAT_SAGA_MAP))
        {
            SetSagaLevelAmbiance();
            return;
        }

        var ambSkin = metaDef.ambiancesSkins.Find(s => s.name == savedDataController.SavedData.ambianceSkin);
        
        if (ambSkin == null)
        {
            SetRandomAmbiance();
        }
        else
        {
            AmbianceController.Instance.ForceAmbiancesSkin(ambSkin);    
        }
        
    }

    public void SetSagaLevelAmbiance()
    {
        var abController = ABFeaturesController.Instance;
        // Does nothing without FEAT_SAGA_MAP. GetSagaZoneOfLevel must return a zone for the
        // current level, or the next line throws.
        if (abController.IsFeatureActive(ABFeatures.FEAT_SAGA_MAP))
        {
            var sagaZone = metaDef.GetSagaZoneOfLevel(GetPlayerLevel());
            AmbianceController.Instance.ForceAmbiancesSkin(sagaZone.ambianceSkin);
        }
    }
    
    public void SetAmbianceSkin(AmbianceSkinDef def)
    {
        // A null skin selects the random pool; a locked skin is ignored.
        if (def == null)
        {
            SetRandomAmbiance();
            return;
        }

        if (IsSkinUnlocked(def))
        {
            AmbianceController.Instance.ForceAmbiancesSkin(def);
            savedDataController.SavedData.ambianceSkin = def.name;
            savedDataController.SaveData();

            onSkinChanged.Invoke();
        }
    }

    public void SetRandomAmbiance()
    {
        // The pool is rebuilt first so it holds only ambiances from unlocked skins. Clearing the
        // saved name makes IsCurrentAmbianceSkin(null) true and sends InitAmbianceSkin back to the
        // random pool.
        UpdateRandomAmbiancePool();
        AmbianceController.Instance.ForceRandomAmbiancePool();
        
        savedDataController.SavedData.ambianceSkin = string.Empty;
        savedDataController.SaveData();
        
        onSkinChanged.Invoke();
    }

    public void UpdateRandomAmbiancePool()
    {
        // Combines the ambiance lists of every unlocked skin into one pool and keeps any
        // duplicates. This is called after level changes and resets so that newly unlocked skins
        // join the pool.
        var newAmbianceList = new List<AmbianceDef>();

        foreach (var ambSkin in metaDef.ambiancesSkins)
        {
            if (IsSkinUnlocked(ambSkin))
            {
                newAmbianceList.AddRange(ambSkin.ambiancesList);
            }
        }
        
        AmbianceController.Instance.UpdateRandomAmbiancePool(newAmbianceList);
    }

    public bool IsCurrentAmbianceSkin(AmbianceSkinDef def)
    {
        if (def == null)
        {
            return string.IsNullOrEmpty(savedDataController.SavedData.ambianceSkin);
        }

        return def.name == savedDataController.SavedData.ambianceSkin;
    }
    
    /*****
     CURRENCIES
     ****/
    
    void OnWinCurrency(int count)
    {
        PendingCurrency += count;
    }
    
    void ResetPendingCurrency()
    {
        PendingCurrency = 0;
        PendingCurrencyDoubled = false;
    }

    public void ApplyPendingCurrency()
    {
        // WinCurrencies saves and notifies, and then the pending amount is zeroed, so a second
        // call adds nothing. PendingCurrencyDoubled stays set until the next game starts.
        WinCurrencies(PendingCurrency);
        PendingCurrency = 0;
    }
    
    public bool CanDoublePendingCurrency()
    {
        // Requires both currency features, no earlier doubling in this run and a rewarded video
        // ready. The ad check is skipped in the editor.
        return ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_CURRENCIES) &&
               ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_CURRENCIES_DOUBLE) &&
               !PendingCurrencyDoubled &&
               (DalmevanSauce.IsRewardedVideoAvailable() || Application.isEditor);
    }

    public void DoublePendingCurrency(Action<bool> result)
    {
        // The amount doubles only when the ad completes, for example 35 pending becomes 70.
        // Otherwise the callback gets false and the amount is unchanged. CanDoublePendingCurrency
        // is not checked here.
        SdkManager.Instance.PlayVideoAd((bool completed) =>
        {
            if (completed)
            {
                PendingCurrencyDoubled = true;
                PendingCurrency *= 2;
                result(true);
            }
            else result(false);
        });
    }    
    
    void WinCurrencies(int count)
    {
        savedDataController.SavedData.inventory.AddReward(
            SavedDataTUType.CURRENCY, 
            count
        );
        
        savedDataController.SaveData();
        
        onCurrenciesChanged.Invoke();
    }
    
    public long GetCurrencies()
    {
        return savedDataController.SavedData.inventory.GetCount(
            SavedDataTUType.CURRENCY
        );
    }

    /*****
     IN APP PURCHASE
     ****/
    
    public void PurchasePremium()
    {
        // Skipped when premium is already active. The outcome arrives later through
        // OnPurchaseComplete or OnPurchaseFailure.
        if (!DalmevanSauce.IsPremium())
        {
            onIapStarted.Invoke();
            DalmevanSauce.Purchase(metaDef.premiumIapId);
        }
    }

    public void DisablePremium()
    {
        // Removing this key clears premium state held by DalmevanSauce in PlayerPrefs.
        PlayerPrefs.DeleteKey("DalmevanSauce.Premium");
        onIapUpdated.Invoke();
    }

    public void OnInitializeSuccess()
    {
        IapReady = true;
        onIapUpdated.Invoke();
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
        IapReady = false;
        onIapUpdated.Invoke();
    }

    public void OnPurchaseComplete(string productId)
    {
        // Only the premium product hides the banner and enables premium; any other product id
        // still raises the success events.
        if (metaDef.premiumIapId == productId)
        {
            DalmevanSauce.HideBanner();
            DalmevanSauce.EnablePremium();
        }

        onIapSuccess.Invoke();
        onIapUpdated.Invoke();
    }
    
    public void RestorePurchases()
    {
        DalmevanSauce.RestorePurchases();
    }
    
    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failure " + reason);
        onIapFailed.Invoke(reason);
        onIapUpdated.Invoke();
    }

    /*****
     EVENTS
     ****/

    public bool TryStartCurrentEvent()
    {
        // While the challenge is set, a cleared level does not advance the player level. Its
        // completion comes back through onChallengeSucceed.
        if (challengeEventsController.CanStartCurrentEvent())
        {
            coreGame.StartChallenge(challengeEventsController.CurrentEventChallenge);
            return true;
        }

        return false;
    }
    
    void OnChallengeComplete(ChallengeDef challenge)
    {
        challengeEventsController.OnChallengeComplete(challenge);
    }

    public bool WasEventTutoSeen()
    {
        return savedDataController.SavedData.eventButtonTutoSeen;
    }
    
    public void SetEventTutoSeen()
    {
        savedDataController.SavedData.eventButtonTutoSeen = true;
        savedDataController.SaveData();
    }
    
    /*****
     DEBUG TOOLS
     ****/

    public void Rich()
    {
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, 100000);
        savedDataController.SaveData();
        onCurrenciesChanged.Invoke();
    }
    
    public void Poor()
    {
        // Sets the balance straight to zero instead of paying it off.
        savedDataController.SavedData.inventory.SetCount(SavedDataTUType.CURRENCY, 0);
        savedDataController.SaveData();
        onCurrenciesChanged.Invoke();
    }

    public void TestRewarded()
    {
        // A successful rewarded ad raises the best score by one in memory only; it is not saved
        // here.
        DalmevanSauce.ShowRewardedVideo(success =>
        {
            Debug.Log("Rewarded ad test result : " + success);

            if (success)
            {
                savedDataController.SavedData.inventory.SetCount(
                    SavedDataTUType.BEST_SCORE_DEFAULT,
                    GetBestScore() + 1
                );
            }
        });
    }
    
    /// <summary>
    /// PlayerPrefs key for the cohort override. ResetData's DeleteAll also removes it.
    /// </summary>
    private const string PrefsCohort = "DalmevanSauce_Cohort";

    public UnityEvent onCohortChanged;

    public void SetPlayerCohort(string cohort)
    {
        // A null cohort deletes the override, and any other value stores it. In both cases the A/B
        // cache is cleared, listeners are told and Quit rebuilds the idle game under the new
        // features.
        if (cohort == null)
        {
            if (PlayerPrefs.HasKey(PrefsCohort))
            {
                PlayerPrefs.DeleteKey(PrefsCohort);
            }
        }
        else
        {
            PlayerPrefs.SetString(PrefsCohort, cohort);
        }
        
        ABFeaturesController.Instance.ClearCache();
        onCohortChanged.Invoke();
        Quit();
    }

    public void UnlockAllAchievements()
    {
        achievementsController.UnlockAll();
    }

    public bool WasFireModeTutoSeen()
    {
        return savedDataController.SavedData.fireModeTutoSeen;
    }
    
    public void SetFireModeTutoSeen()
    {
        // Each tutorial flag is saved as soon as it is set, so it persists across launches.
        savedDataController.SavedData.fireModeTutoSeen = true;
        savedDataController.SaveData();
    }
    
    public bool WasMachineGunTutoSeen()
    {
        return savedDataController.SavedData.machineGunTutoSeen;
    }
    
    public void SetMachineGunTutoSeen()
    {
        savedDataController.SavedData.machineGunTutoSeen = true;
        savedDataController.SaveData();
    }

}
