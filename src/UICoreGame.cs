/*
 * Drives the in-game HUD. OnSetup subscribes to the core game and app controller events. Those
 * handlers rebuild the row of section slots and spawn short-lived popups (score, boss, bonus
 * stage, level start, level cleared, nice message) into spawnContainer. Update polls the game
 * state every frame and sets counter targets, the challenge or player-level display, the end-game
 * countdown and mask, the section timer, boss HP and the fire mode buttons according to A/B
 * feature flags. Shoot-tutorial visibility is shared across OnSectionStarted, OnThrowBall, the
 * delayed coroutine and OnScore: a throw hides it and schedules its return, and a score cancels
 * that return. QuitGame routes through a confirm popup and an interstitial before quitting.
 */
using TORVEVIK.UnityToolkit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TORVEVIK.UnityToolkit.UI;
using TORVEVIK.UnityToolkit.ABTests;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.Localization;

public class UICoreGame : UIMenu
{
    /// <summary>
    /// Update sets these three counters' target values every frame from coreGame.
    /// </summary>
    [SerializeField] private UIIncrementableCounter maxBallCount;
    [SerializeField] private UIIncrementableCounter ballCount;
    [SerializeField] private UIIncrementableCounter extraBallCount;
    /// <summary>
    /// Shown only while the current section's ballCount is negative.
    /// </summary>
    [SerializeField] private GameObject unlimitedBalls;

    [SerializeField] private UIIncrementableCounter score;
    /// <summary>
    /// Gets the "StartSession" trigger at each section start. Update feeds its "count" and "right"
    /// parameters.
    /// </summary>
    [SerializeField] private Animator ballCountAnimator;

    /// <summary>
    /// These two are shown only outside challenges and display the player level plus 1 and plus 2.
    /// </summary>
    [SerializeField] private UIIncrementableCounter playerLevel;
    [SerializeField] private UIIncrementableCounter playerLevelNext;
    [SerializeField] private TextWrapper challengeTitle;
    [SerializeField] private GameObject challengeComplete;

    [SerializeField] private UIBossHp bossHP;
    [SerializeField] private RectTransform spawnContainer;
    [SerializeField] private RectTransform sectionCont;
    [SerializeField] private UISectionSlot sectionSlotPrefab;
    [SerializeField] private UISectionSlot bossSectionSlotPrefab;
    [SerializeField] private UISectionSlot bonusSectionSlotPrefab;
    [SerializeField] private UILevelCleared levelClearedPrefab;
    [SerializeField] private UILevelCleared levelClearedCurrencyPrefab;
    [SerializeField] private GameObject outOfBallsLbl;

    [SerializeField] private Transform bossPrefab;
    [SerializeField] private Transform bonusStagePrefab;

    /// <summary>
    /// Localization keys indexed by the remaining ball count at section end, clamped to the last
    /// entry. With 5 keys and 7 balls left, index 4 is used.
    /// </summary>
    [SerializeField] private string[] niceMessages;
    [SerializeField] private Transform nicePrefab;
    [SerializeField] private Transform levelStartPrefab;
    [SerializeField] private Transform scorePrefab;
    /// <summary>
    /// Multiplier on the score popup's aligned local x. The popup's y and z are then forced to 0.
    /// </summary>
    [SerializeField] private float poppingScoreDelta;

    [SerializeField] private TextWrapper sectionTimer;
    
    [SerializeField] private TextWrapper levelTitle;
    /// <summary>
    /// Localization key for levelTitle when no challenge is running.
    /// </summary>
    [SerializeField] private string defaultLevelTitleLoc;

    [SerializeField] private GameObject backNotif;
    /// <summary>
    /// Rebuilt by CreateSections. It stays null until the first build, and RefreshSlots checks for
    /// that.
    /// </summary>
    private List<UISectionSlot> sectionSlots;


    [SerializeField] private UIConfirmPopup confirmBack;

    [SerializeField] private GameObject shootTuto;
    /// <summary>
    /// Seconds after a throw before the shoot tutorial comes back, unless a score cancels it first.
    /// </summary>
    [SerializeField] private float shootTutoReappearDelay;
    [SerializeField] private GameObject machineGunTuto;
    /// <summary>
    /// Handle of the pending reappearance coroutine, so that OnScore can stop it.
    /// </summary>
    private Coroutine reactivateTutoRoutine;

    /// <summary>
    /// Hides the tutorials and both fire mode buttons up front. Update then decides whether the
    /// buttons appear.
    /// </summary>
    void Awake()
    {
        shootTuto.SetActive(false);
        machineGunTuto.gameObject.SetActive(false);

        fireModeButtonA.gameObject.SetActive(false);
        fireModeButtonNoExtra.gameObject.SetActive(false);
    }

    #region Unity events
    /// <summary>
    /// Zeroes the counters and wires every event handler of this menu. The events only reach the
    /// HUD after this has run.
    /// </summary>
    public override void OnSetup()
    {
        maxBallCount.Init(0);
        ballCount.Init(0);
        score.Init(0);
        appController.coreGame.onGameStarted.AddListener(OnGameStart);
        appController.coreGame.onSectionEnded.AddListener(OnSectionEnded);
        appController.coreGame.onSectionStarted.AddListener(OnSectionStarted);
        appController.coreGame.onScore.AddListener(OnScore);
        appController.coreGame.onThrowBall.AddListener(OnThrowBall);
        appController.onLevelCleared.AddListener(OnLevelCleared);
        appController.onNewSkinsListChanged.AddListener(UpdateBackNotif);

        fireModeButtonA.Setup(appController);
        fireModeButtonNoExtra.Setup(appController);
        addCountButton.Setup(appController);

        machineGunTuto.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds slots for the new game. The title comes from the current challenge's type definition,
    /// or from the default key when there is no challenge.
    /// </summary>
    private void OnGameStart()
    {
        CreateSections();
        RefreshSlots();

        UpdateBackNotif();

        if (appController.coreGame.CurrentChallenge != null)
        {
            MetaDef.ChallengeTypeDef t = appController.metaDef.GetChallengeTypeDef(appController.coreGame.CurrentChallenge.type);
            levelTitle.text = LocalizationManager.Instance.Localize(t.titleLocKey);
        }
        else
        {
            levelTitle.text = LocalizationManager.Instance.Localize(defaultLevelTitleLoc);
        }
    }

    /// <summary>
    /// Destroys the old slot objects, then creates one slot per level section. The bonus check
    /// comes before the boss check, so the bonus prefab wins if both indices match. Example: 5
    /// sections with BossSectionIdx 4 and BonusSectionIdx 2 give normal slots at 0, 1 and 3, bonus
    /// at 2 and boss at 4.
    /// </summary>
    private void CreateSections()
    {
        foreach (Transform child in sectionCont)
        {
            Destroy(child.gameObject);
        }

        sectionSlots = new List<UISectionSlot>();
        // The section count and special indices are read from coreGame on every call, so each
        // rebuild reflects the level that is current at that moment.
        for (int i = 0; i < appController.coreGame.GetLevelSectionCount(); i++)
        {
            bool isBoss = i == appController.coreGame.BossSectionIdx;
            UISectionSlot currentPrefab = i == appController.coreGame.BonusSectionIdx ? bonusSectionSlotPrefab : isBoss ? bossSectionSlotPrefab : sectionSlotPrefab;

            UISectionSlot slot = PoolsManager.InstantiatePrefab(currentPrefab, sectionCont, default(Vector3), default(Quaternion));
            slot.gameObject.SetActive(true);

            sectionSlots.Add(slot);
        }
    }

    /// <summary>
    /// Hands each slot its own index and the current section index. Nothing happens before the
    /// first CreateSections.
    /// </summary>
    private void RefreshSlots()
    {
        if (sectionSlots != null)
        {
            for (int i = 0; i < sectionSlots.Count; i++)
            {
                sectionSlots[i].Refresh(i, appController.coreGame.CurrentSectionIdx);
            }
        }
    }

    /// <summary>
    /// Each section start retriggers the ball animator and spawns a boss or bonus-stage popup when
    /// the section calls for one.
    /// </summary>
    private void OnSectionStarted()
    {
        ballCountAnimator.SetTrigger("StartSession");

        if (appController.coreGame.IsBossSection)
        {
            SpawnBoss();
        }
        else
        {
            bossHP.gameObject.SetActive(false);
        }

        if (appController.coreGame.IsBonusSection)
        {
            SpawnBonusStage();
        }

        // Started new level
        if (appController.coreGame.CurrentSectionIdx == 0)
        {
            SpawnNewLevel();
            CreateSections();
            RefreshSlots();
        }
        else
        {
            RefreshSlots();
        }

        // The shoot tutorial appears only on the first section, at player level 0, with the
        // onboarding feature active.
        shootTuto.SetActive(ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_ONBOARDING)
            && appController.GetPlayerLevel() == 0
            && appController.coreGame.CurrentSectionIdx == 0
            );
    }

    /// <summary>
    /// Updates the slot states before the end-of-section message pops.
    /// </summary>
    private void OnSectionEnded()
    {
        RefreshSlots();

        SpawnNiceMessage();
    }

    /// <summary>
    /// The first throw while the tutorial is visible hides it and starts the timer that brings it
    /// back.
    /// </summary>
    private void OnThrowBall()
    {
        if (shootTuto.gameObject.activeSelf)
        {
            shootTuto.SetActive(false);
            reactivateTutoRoutine = StartCoroutine(DelayReactivateTuto());
        }
    }

    System.Collections.IEnumerator DelayReactivateTuto()
    {
        yield return new WaitForSeconds(shootTutoReappearDelay);
        shootTuto.SetActive(true);
    }
    #endregion

    #region VFX
    [Header("End game mask")]
    [SerializeField] private TextWrapper endGameTimer;
    [SerializeField] private RectTransform endGameMask;
    [SerializeField] private float endGameMaskFullSize;

    [SerializeField] private Image maskImage;
    [SerializeField] private Color maskEndColor;
    [SerializeField] private Color maskStartColor;

    /// <summary>
    /// A ratio of 1 gives full size and maskStartColor, and 0 gives zero size and maskEndColor.
    /// Example: ratio 0.5 with a full size of 800 gives 400x400 and a color halfway between the
    /// two.
    /// </summary>
    private void UpdateEndGameMask(float ratio)
    {
        float newSize = ratio * endGameMaskFullSize;
        endGameMask.sizeDelta = new Vector2(newSize, newSize);
        maskImage.color = Color.Lerp(maskEndColor, maskStartColor, ratio);
    }

    [Header("Fire mode")]
    [SerializeField] private FireModeButton fireModeButtonA;
    [SerializeField] private FireModeButton fireModeButtonNoExtra;
    [SerializeField] private AddCountButton addCountButton;

    /// <summary>
    /// Polls the game state every frame instead of reacting to events, so every widget here follows
    /// coreGame continuously.
    /// </summary>
    public void Update()
    {
        extraBallCount.gameObject.SetActive(appController.coreGame.ExtraBallCount > 0);
        extraBallCount.SetTargetValue(appController.coreGame.ExtraBallCount);
        maxBallCount.SetTargetValue(appController.coreGame.MaxBallCount);
        ballCount.SetTargetValue(appController.coreGame.RemainingBallCount);

        if (appController.coreGame.CurrentChallenge != null)
        {
            playerLevel.gameObject.SetActive(false);
            playerLevelNext.gameObject.SetActive(false);
            challengeTitle.gameObject.SetActive(true);
            challengeComplete.gameObject.SetActive(true);
            challengeTitle.text = appController.coreGame.CurrentChallenge.displayName;
        }
        else
        {
            playerLevel.gameObject.SetActive(true);
            playerLevelNext.gameObject.SetActive(true);
            playerLevel.SetTargetValue(appController.GetPlayerLevel() + 1);
            playerLevelNext.SetTargetValue(appController.GetPlayerLevel() + 2);

            challengeTitle.gameObject.SetActive(false);
            challengeComplete.gameObject.SetActive(false);
        }
        score.SetTargetValue(appController.coreGame.Score);

        // The end game applies only to sections with a positive ball limit that have run out.
        // Unlimited (negative) sections never reach it this way.
        bool isEndGame = appController.coreGame.RemainingBallCount <= 0 && appController.coreGame.CurrentSection.ballCount > 0;
        bool isStarted = appController.coreGame.CurrentState == CoreController.GameState.STARTED;
        bool hasTimer = appController.coreGame.CurrentSection.durationMax > 0;
        bool winOnTimeout = appController.coreGame.CurrentSection.winOnTimeout;


        endGameTimer.gameObject.SetActive(isEndGame && isStarted);
        // The mask shows during the last-ball countdown, or in a timed section that is not won on
        // timeout.
        endGameMask.gameObject.SetActive((isEndGame || (hasTimer && !winOnTimeout)) && isStarted);
        ballCount.gameObject.SetActive(appController.coreGame.CurrentSection.ballCount > 0 && !isEndGame);
        outOfBallsLbl.gameObject.SetActive(isEndGame);
        unlimitedBalls.SetActive(appController.coreGame.CurrentSection.ballCount < 0);


        if (isEndGame && isStarted)
        {
            // Example: lastBallDelay 3 with the last ball thrown 1.2 s ago gives remaining 1.8,
            // text "1.8s" and ratio 0.6.
            float timeSinceLastBall = Time.time - appController.coreGame.lastBallThrowTime;
            float remainingTime = appController.coreGame.coreDef.lastBallDelay - timeSinceLastBall;
            endGameTimer.text = string.Format("{0:0.0}s", Mathf.Max(0, remainingTime));

            // The clamp turns a negative remaining time into a ratio of 0.
            float ratio = Mathf.Clamp01(remainingTime / appController.coreGame.coreDef.lastBallDelay);
            UpdateEndGameMask(ratio);
        }

        // ball animation
        ballCountAnimator.SetInteger("count", Mathf.Max(0, appController.coreGame.RemainingBallCount));
        ballCountAnimator.SetBool("right", appController.coreGame.IsRightCanon());

        sectionTimer.gameObject.SetActive(hasTimer && isStarted);

        // If this block and the last-ball block both run, this ratio is applied last and decides
        // the mask.
        if (hasTimer)
        {
            float time = appController.coreGame.CurrentSection.durationMax;
            // Until the first ball is thrown (firstBallTime not above 0), the timer shows the full
            // duration. Example: duration 20 with the first ball 5 s ago gives "15.0s" and ratio
            // 0.75.
            if (appController.coreGame.firstBallTime > 0)
            {
                time = Mathf.Clamp(appController.coreGame.CurrentSection.durationMax - (Time.time - appController.coreGame.firstBallTime), 0, appController.coreGame.CurrentSection.durationMax);
            }

            sectionTimer.text = string.Format("{0:0.0}s", Mathf.Max(0, time));

            float ratio = time / appController.coreGame.CurrentSection.durationMax;
            UpdateEndGameMask(ratio);
        }

        // Re-evaluated every frame, so the boss HP bar follows whether the current section has a
        // boss.
        bool hasBoss = appController.coreGame.CurrentSection.Boss != null;
        bossHP.gameObject.SetActive(hasBoss);

        if (hasBoss)
        {
            bossHP.SetHp(appController.coreGame.CurrentSection.Boss.CurrentLife, appController.coreGame.CurrentSection.Boss.MaxLife);
        }

        // The buttons stay hidden during onboarding on level index 0. Otherwise variant A is used
        // when extra balls are enabled, and NoExtra when they are not.
        if (ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_FIRE_MODE_BUTTON))
        {
            if (ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_ONBOARDING) && appController.coreGame.CurrentLevelIdx == 0)
            {
                fireModeButtonA.gameObject.SetActive(false);
                fireModeButtonNoExtra.gameObject.SetActive(false);
            }
            else if (ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_EXTRA_BALLS))
            {
                fireModeButtonA.gameObject.SetActive(true);
                fireModeButtonA.Refresh(appController);
                fireModeButtonNoExtra.gameObject.SetActive(false);
            }
            else
            {
                fireModeButtonA.gameObject.SetActive(false);
                fireModeButtonNoExtra.gameObject.SetActive(true);
                fireModeButtonNoExtra.Refresh(appController);
            }
            // Shown once the machine-gun ball count reaches the configured threshold and the
            // tutorial has not been seen. It is marked seen only by a score while it is visible.
            if (!appController.WasMachineGunTutoSeen() && appController.coreGame.MachineGunBallCount >= appController.coreGame.coreDef.machineGunBallCount)
            {
                machineGunTuto.gameObject.SetActive(true);
            }
        }
        else
        {
            fireModeButtonA.gameObject.SetActive(false);
            fireModeButtonNoExtra.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any score cancels a pending tutorial return, dismisses both tutorials and pops a score
    /// counter at the scored object.
    /// </summary>
    private void OnScore(int score, Transform scoredObject, bool bonus)
    {
        if (reactivateTutoRoutine != null)
            StopCoroutine(reactivateTutoRoutine);

        if (machineGunTuto.activeSelf)
        {
            appController.SetMachineGunTutoSeen();
            machineGunTuto.gameObject.SetActive(false);
        }

        shootTuto.SetActive(false);

        // The popup is placed in spawnContainer, which Clear empties when the menu is shown.
        Transform data = PoolsManager.InstantiatePrefab(scorePrefab, spawnContainer, default(Vector3), default(Quaternion));

        UIIncrementableCounter counter = data.GetComponentInChildren<UIIncrementableCounter>();
        if (counter != null)
        {
            counter.Init(score);
        }

        RectTransform ts = data.GetComponent<RectTransform>();

        if (scoredObject != null)
        {
            scoredObject.AlignToWorldObject(ts);
        }

        // Scales only the horizontal offset, so popups spread sideways on a fixed line.
        ts.localPosition = new Vector3(ts.localPosition.x * poppingScoreDelta, 0, 0);

        data.gameObject.SetActive(true);

        Animator a = data.GetComponent<Animator>();
        if (a != null)
        {
            a.SetBool("Bonus", bonus);
        }
    }

    /// <summary>
    /// Removes leftover popups from earlier play before the slots are rebuilt.
    /// </summary>
    public override void Show()
    {
        base.Show();
        Clear();
        CreateSections();
        RefreshSlots();
    }

    /// <summary>
    /// Releases pooled children first, then destroys whatever remains under the container. It does
    /// nothing when no container is assigned.
    /// </summary>
    private void Clear()
    {
        if (spawnContainer == null)
        {
            return;
        }

        PoolsManager.ReleaseAllPooledChildren(spawnContainer);
        foreach (Transform child in spawnContainer)
        {
            Destroy(child.gameObject);
        }
    }
    #endregion

    #region SPAWNING
    private void OnLevelCleared()
    {
        SpawnLevelCleared();
    }

    /// <summary>
    /// The prefab is chosen by the currencies feature flag. Setup runs after activation.
    /// </summary>
    private void SpawnLevelCleared()
    {
        UILevelCleared uiLevelCleared = PoolsManager.InstantiatePrefab(ABFeaturesController.Instance.IsFeatureActive(ABFeatures.FEAT_CURRENCIES) ? levelClearedCurrencyPrefab : levelClearedPrefab, spawnContainer, default(Vector3), default(Quaternion));
        uiLevelCleared.gameObject.SetActive(true);
        uiLevelCleared.Setup();
    }

    private void SpawnBoss()
    {
        Transform boss = PoolsManager.InstantiatePrefab(bossPrefab, spawnContainer, default(Vector3), default(Quaternion));
        boss.gameObject.SetActive(true);
    }

    private void SpawnBonusStage()
    {
        Transform bonusStage = PoolsManager.InstantiatePrefab(bonusStagePrefab, spawnContainer, default(Vector3), default(Quaternion));
        bonusStage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Skipped when no balls remain. Otherwise the message is picked by the remaining ball count.
    /// </summary>
    private void SpawnNiceMessage()
    {
        if (appController.coreGame.RemainingBallCount <= 0)
        {
            return;
        }

        Transform data = PoolsManager.InstantiatePrefab(nicePrefab, spawnContainer, default(Vector3), default(Quaternion));
        TextWrapper message = data.GetComponentInChildren<TextWrapper>();

        if (message != null)
        {
            int i = appController.coreGame.RemainingBallCount;
            if (i >= niceMessages.Length)
            {
                i = niceMessages.Length - 1;
            }
            message.text = LocalizationManager.Instance.Localize(niceMessages[i]);
        }

        UIIncrementableCounter counter = data.GetComponentInChildren<UIIncrementableCounter>();

        // The bonus counter is hidden unless the last bonus score is positive.
        if (counter != null)
        {
            if (appController.coreGame.LastBonusScore > 0)
            {
                counter.Init(appController.coreGame.LastBonusScore);
            }
            else
            {
                counter.gameObject.SetActive(false);
            }
        }

        data.gameObject.SetActive(true);
    }

    private void SpawnNewLevel()
    {
        Transform data = PoolsManager.InstantiatePrefab(levelStartPrefab, spawnContainer, default(Vector3), default(Quaternion));

        UIIncrementableCounter counter = data.GetComponentInChildren<UIIncrementableCounter>();
        if (counter != null)
        {
            // Same 1-based level as the player level counter shown in Update.
            counter.SetTargetValue(appController.GetPlayerLevel() + 1);    // 0-index
        }

        data.gameObject.SetActive(true);
    }
    #endregion

    private void OnEnd()
    {
        Hide();
    }

    /// <summary>
    /// The notification is refreshed at game start and whenever the new-skins list changes.
    /// </summary>
    private void UpdateBackNotif()
    {
        backNotif.SetActive(appController.HasAnythingNew());
    }

    /// <summary>
    /// Confirming shows the interstitial and quits when it completes. Cancelling does nothing.
    /// </summary>
    public void QuitGame()
    {
        confirmBack.Show(() =>
        {
            DalmevanSauce.ShowInterstitial(()=>
            {
                appController.Quit();
            });
        }, () => { });
    }
}
