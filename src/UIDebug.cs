/*
 * Runs a debug panel and several game screens, all driven by an AppController. UIDebug refills one
 * shared result list with buttons, after clearing it each time, and each button holds a closure
 * that applies one override: ball skin, ball prefab, target skin, ambiance, A/B cohort, sound
 * effect or test section. UIDebug's toggles switch scene objects and game flags directly.
 * UIGameOver runs a continue countdown that starts when it is shown, and UILevelCleared applies
 * pending currency only just before it quits or restarts. UIHud and UILockedSkin show currencies
 * and skin unlock progress taken from the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;
using TORVEVIK.UnityToolkit.Localization;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Debug panel whose pickers share searchResultList and searchResultMenu, so opening any picker
/// replaces the buttons of the one opened before it.
/// </summary>
public class UIDebug : MonoBehaviour
{
    [SerializeField] private AppController app;
    [SerializeField] private GameObject   canon;
    [SerializeField] private GameObject[] chests;
    [SerializeField] private GameObject   uiObject;
    [SerializeField] private GameObject   uiProgressionBar;
    [SerializeField] private GameObject   uiPopping;
    [SerializeField] private GameObject   uiBallCount;
    [SerializeField] private GameObject   fingerTrackingObject;
    [SerializeField] private UIDebugToggle debugToggle;
    [SerializeField] [FormerlySerializedAs("camera")] private Camera cam;
    
    [SerializeField] private Button sectionButtonDefault;
    [SerializeField] private Transform sectionsList;

    [SerializeField] private CreativeAppController creativeApp;
    [SerializeField] private InputField sectionInput;

    [SerializeField] private InputField bgHex;
    [SerializeField] private Image bgColorImg;
    [SerializeField] private TextWrapper infos;

    [SerializeField] private AmbiancesDef allAmbiances;
    [SerializeField] private GameObject creativeAppOn;
    [SerializeField] private GameObject creativeAppOff;

    [Header("Generic search")] 
    [SerializeField] private Transform searchResultList;
    [SerializeField] private UIMenu searchResultMenu;
    [SerializeField] private Button searchResultButtonPrefab;

    [Header("Balls skins")]
    [SerializeField] private Button ballSkinsButtonPrefab;
    

    /// <summary>
    /// Black is applied to the hex field, the swatch and the camera together, so all three agree
    /// until the first valid edit.
    /// </summary>
    private void Awake()
    {
        Color defaultColor = Color.black;
        
        bgHex.onEndEdit.AddListener(onEditBgColor);
        // ToHtmlStringRGB returns six hex digits with no leading '#', so black becomes "#000000"
        // once the prefix is added.
        bgHex.text = "#"+ColorUtility.ToHtmlStringRGB(defaultColor) ;
        bgColorImg.color = defaultColor;
        if (sectionInput != null)
            sectionInput.onEndEdit.AddListener(onEditSectionName);
        
        cam.backgroundColor = defaultColor;
        
        // Exactly one of the two objects is active, depending on whether the creative data is
        // available.
        creativeAppOn.SetActive(creativeApp.Available);
        creativeAppOff.SetActive(!creativeApp.Available);
        
        InitAbTest();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old buttons still exist until then even
    /// though the list is being refilled.
    /// </summary>
    private void ClearSearchResult()
    {
        foreach (Transform searchChild in this.searchResultList)
        {
            Destroy(searchChild.gameObject);
        }
    }

    /// <summary>
    /// The action becomes the button's click handler. The prefab must have a Text child, because
    /// the label is written to the first one found.
    /// </summary>
    private void AddSearchResult(UnityAction action, string name)
    {
        Button resultButton = Instantiate(this.searchResultButtonPrefab, this.searchResultList);
        resultButton.onClick.AddListener(action);
        resultButton.GetComponentInChildren<Text>().text = name;
    }

    /// <summary>
    /// When the creative app is unavailable, the menu opens with no entries.
    /// </summary>
    public void OpenCABalls()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        
        if (creativeApp.Available)
        {
            AddSearchResult(() =>
            {
                UniqueInstance<AmbianceController>.Instance.ForceBallSkin(null);
                
            }, "DEFAULT");
            // Each iteration's foreach variable is captured separately, so each button forces its
            // own skin rather than the last one.
            foreach (ForcedBallSkin ball in creativeApp.Def.ballSkins)
            {
                AddSearchResult(() =>
                {
                    UniqueInstance<AmbianceController>.Instance.ForceBallSkin(ball);
                    
                }, ball.name);
            }
        }
    }
    public void OpenCABallsPrefabs()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        
        if (creativeApp.Available)
        {
            AddSearchResult(() =>
            {
                // A null override makes the game use its default ball.
                app.coreGame.OverrideBall =null ;

            }, "DEFAULT");
            foreach (ThrowedObject ball in creativeApp.Def.ballsPrefabs)
            {
                AddSearchResult(() =>
                {
                    app.coreGame.OverrideBall = ball;
                    
                }, ball.name);
            }
        }
    }
    public void OpenCATargetTextures()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        
        if (creativeApp.Available)
        {
            AddSearchResult(() =>
            {
                UniqueInstance<AmbianceController>.Instance.ForceTargetSkin(null);
                
            }, "DEFAULT");
            foreach (ForcedTargetSkin t in creativeApp.Def.targetsSkins)
            {
                AddSearchResult(() =>
                {
                    UniqueInstance<AmbianceController>.Instance.ForceTargetSkin(t);
                    
                }, t.name);
            }
        }
    }

    public void OpenAmbiances()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        // DEFAULT clears the ambiance and then calls OnLevelChanged, while every other entry also
        // forces that ambiance's default canon skin.
        AddSearchResult(()=>
        {
            UniqueInstance<AmbianceController>.Instance.TryAmbiance(null);
            UniqueInstance<AmbianceController>.Instance.OnLevelChanged();
        }, "DEFAULT");
        foreach (AmbianceDef am in allAmbiances.ambiances)
        {
            AddSearchResult(()=>
            {
                UniqueInstance<AmbianceController>.Instance.TryAmbiance(am);
                UniqueInstance<AmbianceController>.Instance.ForceCanonSkin(am.defaultCanonSkin);
            }, am.name);
        }
    }

    public void OpenAbCohorts()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        
        AddSearchResult(()=>
        {
            app.SetPlayerCohort(null);
            UpdateInfo();
        }, "NO COHORT");
        
        // The cohort list comes from DalmevanSauce.GetAbTests().
        string[] ab = DalmevanSauce.GetAbTests();
        for (int i = 0; i < ab.Length; i++)
        {
            // Copying ab[i] into a local gives each closure its own cohort; capturing i would give
            // every button the final index.
            string cohort = ab[i];
            AddSearchResult(()=>
            {
                app.SetPlayerCohort(cohort);
                UpdateInfo();
            }, cohort);
        }
        // This button does nothing when clicked and only separates active tests from inactive
        // cohorts.
        AddSearchResult(()=>
        {
            
        }, "========================");
        // Lists cohorts that some feature modifier names but that are not returned by GetAbTests.
        // For example, modifier cohorts A, B and C with active test A produce "[OFF]B" and
        // "[OFF]C".
        foreach (string cohort in UniqueInstance<ABFeaturesController>.Instance.def.features.SelectMany( f => f.modifierCohort.Select(c=>c.cohort)).Except(DalmevanSauce.GetAbTests()).ToList().Distinct())
        {
            AddSearchResult(()=>
            {
                app.SetPlayerCohort(cohort);
                UpdateInfo();
            }, "[OFF]"+cohort);
        }
        
    }

    /// <summary>
    /// The effect to override comes from the caller, and DEFAULT passes a null clip for it.
    /// </summary>
    public void OpenSfxOverride(FX fx)
    {
        ClearSearchResult();
        searchResultMenu.Show();
        
        AddSearchResult(()=>
        {
            creativeApp.SetSfxOverride(fx,null);
            
        }, "DEFAULT");
        
        foreach (AudioClip clip in creativeApp.Def.sfxList)
        {
            AddSearchResult(() =>
            {
                creativeApp.SetSfxOverride(fx,clip);
            }, clip.name);
        }
    }

    private void InitAbTest()
    {
        
        // Keeps the info text current whenever the player's cohort changes.
        app.onCohortChanged.AddListener(UpdateInfo);
    }
    
    private void onEditSectionName(string seachStr)
    {
    }
    
    /// <summary>
    /// Lists matching sections as buttons that each start a test of that section. An empty input
    /// lists every section; otherwise matching is a case-insensitive substring test, so "bo"
    /// matches "Boss_01".
    /// </summary>
    public void SearchSection()
    {
        List<Section> allSections = app.coreGame.coreDef.GetAllSections();
        if (creativeApp.Available)
        {
            // Concat with ToList builds a new list, so the list returned by GetAllSections is not
            // changed by adding the creative sections.
            allSections = allSections.Concat(creativeApp.Def.creativesSection.Select(sp => sp.element)).ToList();
        }
        
        ClearSearchResult();
        searchResultMenu.Show();

        string seachStr = sectionInput.text.ToLower();
        IEnumerable<Section> results = string.IsNullOrEmpty(seachStr) ? allSections : allSections.FindAll(s => s.name.IndexOf(seachStr, StringComparison.OrdinalIgnoreCase) >= 0);
        foreach (Section s in results)        
        {
            AddSearchResult(()=>
            {
                app.coreGame.TestSection(s);

            }, s.name);
        }
    }
    
    
    private void Start()
    {
        UpdateInfo();
    }

    /// <summary>
    /// The AR provider and tracking status are read only while AR is on; otherwise the line reads
    /// "off".
    /// </summary>
    public void UpdateInfo()
    {
        infos.text = "Version : " + VersionUtils.GetVersionData().GetFullDebugVersion() +
                     "\n A/B Cohort : " + DalmevanSauce.GetPlayerCohort()+
                     "\n AR : "+ (app.arDirector.IsArOn ? "on - Provider : "+ app.arDirector.controller.GetProvider() + " Tracking status "
                                      + app.arDirector.controller.GetPlaneTrackingStatus()
                                  : "off" );
    }
    
    /// <summary>
    /// Input that does not parse is ignored, so the camera and the swatch change only together and
    /// only on success.
    /// </summary>
    private void onEditBgColor(string hex)
    {
        if (ColorUtility.TryParseHtmlString(hex, out Color newCol))
        {
            cam.backgroundColor = newCol;
            bgColorImg.color = newCol;
        }
    }

    public void ToggleUi(bool on)
    {
        this.uiObject.gameObject.SetActive(on);
    }
    
    public void ToggleUiProgression(bool on)
    {
        this.uiProgressionBar.gameObject.SetActive(on);
    }

    public void ToggleCanon(bool on)
    {
        this.canon.gameObject.SetActive(on);
    }
    
    public void ToggleForceFireMode(bool on)
    {
        this.app.coreGame.ForceFireMode = on;
    }
    public void ToggleCanonCharge(bool on)
    {
        this.app.coreGame.CurrentCanon.SetCharging(on);
    }

    public void ToggleChest(bool on)
    {
        foreach (GameObject chest in chests)
        {
            chest.SetActive(on);
        }
    }
    
    public void ToggleuiPopping(bool on)
    {
        this.uiPopping.gameObject.SetActive(on);
    }
    
    public void ToggleuiBallCount(bool on)
    {
        this.uiBallCount.gameObject.SetActive(on);
    }

    public void ToggleFingerTracking(bool on)
    {
        this.fingerTrackingObject.gameObject.SetActive(on);
    }

    public void ToggleToggleVisible(bool on)
    {
        this.debugToggle.forceHidden = !on;
    }

    public void ToggleCheatInfinite(bool on)
    {
        this.app.coreGame.CheatInfiniteBalls = on;
    }

    /// <summary>
    /// Hiding removes the "BG" layer bit from the culling mask and switches to a solid clear, so
    /// the color chosen in the hex field shows behind the scene. For example, if BG is layer 8, the
    /// mask loses the value 256. Turning it back on restores the bit and the skybox.
    /// </summary>
    public void ToggleHideBg(bool on)
    {
        if (on)
        {
            cam.cullingMask &= ~(1 << LayerMask.NameToLayer("BG"));
            cam.clearFlags = CameraClearFlags.SolidColor;
        }
        else
        {
            cam.cullingMask |= (1 << LayerMask.NameToLayer("BG"));
            cam.clearFlags = CameraClearFlags.Skybox;
        }
    }


    /// <summary>
    /// The object passed in must carry a UIMenu component.
    /// </summary>
    public void OpenMenu(GameObject menu)
    {
        menu.GetComponent<UIMenu>().Show();
    }
}

/// <summary>
/// Game-over screen that offers a rewarded continue for a limited time before showing the retry
/// button.
/// </summary>
public class UIGameOver : UIMenu
{
    [SerializeField] private UIIncrementableCounter scoreCounter;
    [SerializeField] private UIIncrementableCounter levelCounter;

    [SerializeField] private GameObject           best;
    
    [SerializeField] private GameObject           continueBtn;
    [SerializeField] private UnityEngine.UI.Image     continueGauge;
    [SerializeField] private UIIncrementableCounter continueBallCount;
    [SerializeField] private UIIncrementableCounter continueTimer;
    [SerializeField] private GameObject            retryButton;

    private float showTime;

    [SerializeField] private string rewardReasonTxt;

    public void Start()
    {
    }

    /// <summary>
    /// The score counts up from 0 to the final score, the level is shown one-based, and showTime
    /// marks the start of the continue window that Update measures.
    /// </summary>
    public override void Show()
    {
        base.Show();
        scoreCounter.Init(0);
        scoreCounter.SetTargetValue(appController.coreGame.Score);
        levelCounter.Init(appController.GetPlayerLevel() + 1);
        continueBallCount.Init(appController.coreGame.coreDef.continueBallCount);
        showTime = Time.time;
    }

    /// <summary>
    /// fill is the fraction of the continue window that has elapsed. With a duration of 5 and 0.5 s
    /// elapsed, fill is 0.1 and the timer shows (int)(5 - 0.5 + 1) = 5. Once fill passes 1 or
    /// continuing is no longer allowed, only the retry button changes, and the gauge keeps its last
    /// value.
    /// </summary>
    private void Update()
    {
        var showDelta = Time.time - showTime;
        var fill = showDelta / appController.coreGame.coreDef.continueDuration;
        if (fill <= 1 && appController.coreGame.CanContinue())
        {
            continueGauge.fillAmount = fill;
            continueTimer.Init((int) (appController.coreGame.coreDef.continueDuration - showDelta + 1));
            retryButton.SetActive(false);
        }
        else
        {
            retryButton.SetActive(true);
        }
    }

    public void Continue()
    {
        // The game continues only if the video ad reports that it was completed.
        SdkManager.Instance.PlayVideoAd(completed =>
        {
            if (completed) appController.coreGame.Continue();
        });
    }

    /// <summary>
    /// After the interstitial, a challenge run restarts, while a normal run quits.
    /// </summary>
    public void Retry()
    {
        if (appController.coreGame.CurrentChallenge != null)
        {
            DalmevanSauce.ShowInterstitial(() =>
            {
                appController.Restart();
            }, false);
        }
        else
        {
            DalmevanSauce.ShowInterstitial(() =>
            {
                appController.Quit();
            }, false);
        }
    }
}

/// <summary>
/// HUD currency counter that follows currency and cohort changes.
/// </summary>
public class UIHud : MonoBehaviour
{
    [SerializeField] private AppController app;
    [SerializeField] private UIIncrementableCounter currencies;
    [SerializeField] private GameObject currencyCont;

    private void Start()
    {
        // Currency changes only move the counter's target, while cohort changes reset it through
        // InitCurrency.
        app.onCurrenciesChanged.AddListener(UpdateCurrency);
        
        app.onCohortChanged.AddListener(InitCurrency);
        InitCurrency();
    }

    /// <summary>
    /// Resetting to 0 before setting the target makes the counter run up again from zero after each
    /// cohort change.
    /// </summary>
    private void InitCurrency()
    {
        if (currencies != null)
            currencies.Init(0);
        UpdateCurrency();
    }
    private void UpdateCurrency()
    {

        if (currencies != null)
        {

            // The currency container is shown or hidden according to FEAT_CURRENCIES on every
            // update, not only at start.
            currencyCont.SetActive(UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_CURRENCIES, true));

            currencies.SetTargetValue(app.GetCurrencies());
        }
    }


}

public class UILevelButton : MonoBehaviour
{
    [SerializeField] private Text Lv;
    [SerializeField] private GameObject select;
    [SerializeField] private UnityEngine.UI.Image bg;

    /// <summary>
    /// Selected buttons use white for both the background and the text, while unselected ones use
    /// two fixed tints.
    /// </summary>
    public void SetInfo(int lv, bool isSelect)
    {
     
        Lv.text = "" + lv;
        select.SetActive(isSelect);
        if (isSelect)
        {
            bg.color = Color.white;
            Lv.color = Color.white;
        }
        else
        {
            bg.color = new Color(0.5555556f, 0.5555556f, 0.5555556f);
            Lv.color = new Color(0.017777778f, 0.18222222f, 0.32f);
        }
    }
}
/// <summary>
/// End-of-level screen that shows the score, the new level or challenge, and pending currency, and
/// applies that currency when leaving.
/// </summary>
public class UILevelCleared : MonoBehaviour
{
    [SerializeField] private AppController appController;

    [SerializeField] private TextWrapper          challengeName;
    [SerializeField] private UIIncrementableCounter scoreCounter;
    [SerializeField] private UIIncrementableCounter newLevelCounter;
    [SerializeField] private float                duration;

    [SerializeField] private GameObject doubleCurrencyButton;
    [SerializeField] private UIIncrementableCounter currencyWon;
    [SerializeField] private Animator animator;

    /// <summary>
    /// autoClose is always false here, so the animator receives false and DelayContinue is never
    /// started from this path.
    /// </summary>
    public void Setup()
    {
        if (currencyWon != null)
        {
            currencyWon.Init(0);
            currencyWon.SetTargetValue(appController.PendingCurrency);
        }
        // The double button is shown only while the controller still allows doubling.
        doubleCurrencyButton.SetActive(appController.CanDoublePendingCurrency());

        bool autoClose = false;
        if (animator)
        {
            animator.SetBool("AutoClose", autoClose);
        }


        if (appController.coreGame.CurrentChallenge != null)
        {
            Setup(appController.coreGame.CurrentChallenge, appController.coreGame.Score);
        }
        else
        {
            // The stored player level is zero-based, so adding 1 gives the number of the level
            // reached.
            Setup(appController.GetPlayerLevel() + 1, appController.coreGame.Score, autoClose);
        }
    }


    /// <summary>
    /// The counter starts one below the new level and counts up to it, so reaching level 4 animates
    /// from 3 to 4.
    /// </summary>
    private void Setup(int newLevel, int score, bool autoClose)
    {
        SetupScore(score);

        newLevelCounter.gameObject.SetActive(true);
        challengeName.gameObject.SetActive(false);
        newLevelCounter.Init(newLevel - 1);
        newLevelCounter.SetTargetValue(newLevel);
        
        if (autoClose)
            StartCoroutine(DelayContinue());
    }

    private void Setup(ChallengeDef challenge, int score)
    {
        SetupScore(score);
        
        newLevelCounter.gameObject.SetActive(false);
        challengeName.gameObject.SetActive(true);
        var challType = appController.metaDef.GetChallengeTypeDef(appController.coreGame.CurrentChallenge.type);
        // The title is localized from the challenge type's definition, and the level counter is
        // hidden in its place.
        challengeName.text = UniqueInstance<LocalizationManager>.Instance.Localize(challType.titleLocKey);
    }

    private void SetupScore(int score)
    {
        scoreCounter.gameObject.SetActive(true);
        scoreCounter.Init(0);
        scoreCounter.SetTargetValue(score);
    }

    /// <summary>
    /// Waits the configured duration and then leaves the screen as if Continue had been pressed.
    /// </summary>
    private IEnumerator DelayContinue()
    {
        yield return new WaitForSeconds(duration);
        Continue();
    }
    
    /// <summary>
    /// If the currency was already doubled, it is applied at once without an interstitial;
    /// otherwise it is applied after the interstitial closes.
    /// </summary>
    private void ApplyAndContinueWithIS(bool backToMenu)
    {
        if (appController.PendingCurrencyDoubled)
        {
            ApplyAndQuit(backToMenu);
            return;
        }
        
        DalmevanSauce.ShowInterstitial(
            () =>
            {
                ApplyAndQuit(backToMenu);
            }, false);
    }
    
    /// <summary>
    /// The currency is applied before leaving. Destroy is deferred to the end of the frame, so the
    /// Quit or Restart call that follows still runs.
    /// </summary>
    private void ApplyAndQuit(bool backToMenu)
    {
        appController.ApplyPendingCurrency();
        Destroy(gameObject);
        if (backToMenu)
            appController.Quit();
        else
            appController.Restart();
    }
    
    /// <summary>
    /// The player goes back to the menu when FEAT_LEVEL_DONE_TO_MAIN is active or the map should be
    /// shown; otherwise the level restarts.
    /// </summary>
    public void Continue()
    {
        if(UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_LEVEL_DONE_TO_MAIN, true) || appController.CheckShouldShowMap())
            ApplyAndContinueWithIS(true);
        else
            ApplyAndContinueWithIS(false);
    }
    /// <summary>
    /// After doubling, the counter's target and the button's visibility are refreshed from the
    /// controller's new state.
    /// </summary>
    public void DoubleDurrency()
    {
        appController.DoublePendingCurrency(a =>
        {
            if (currencyWon != null)
            {
                currencyWon.SetTargetValue(appController.PendingCurrency);
            }
            doubleCurrencyButton.SetActive(appController.CanDoublePendingCurrency());
        });
    }
}

/// <summary>
/// Popup for a locked skin that shows unlock progress and, when allowed, a purchase option.
/// </summary>
public class UILockedSkin : UIMenu
{
    /// <summary>
    /// Maps an achievement condition type to a localization key whose text is used as a format
    /// template with the unlock target as {0}.
    /// </summary>
    [Serializable]
    public class DescriptionByAchievementType
    {
        public CTAchievementType type;
        public string            locKey;
    }
    
    [SerializeField] private Image thumb;
    [SerializeField] private TextWrapper caption;
    [SerializeField] private TextWrapper ratio;

    [SerializeField] private List<DescriptionByAchievementType> descByType;

    [SerializeField] private GameObject achievementCont;
    [SerializeField] private GameObject purchaseCont;
    [SerializeField] private UIIncrementableCounter purchaseCost;

    private SkinBase currentSkin;

    

    public void ShowSkin(SkinBase skin)
    {
        // The skin is stored so that Purchase can act on it later.
        this.currentSkin = skin;
        
        thumb.sprite = skin.thumbnail;
        
        //get caption
        appController.GetSkinUnlockCompletionData(skin,out int current,out int target);
        var template = GetDescription(skin);
        // With template "Win {0} games" and a target of 10, the caption becomes "Win 10 games".
        // With no template, or if formatting fails, the caption keeps its previous text.
        if (template != null)
        {
            try
            {
                caption.text = string.Format(template, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        
        //get ratio
        ratio.text = $"{current}/{target}";
        achievementCont.SetActive(!string.IsNullOrEmpty(skin.unlockAchievementId));

        //if purchasable
        if (skin.purchaseCost > 0 && UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_SKINS_PURCHASE, true))
        {
            purchaseCont.SetActive(true);
            purchaseCost.Init(skin.purchaseCost);
        }else
            purchaseCont.SetActive(false);

        
        this.Show();
    }

    public void Purchase()
    {
        // The popup closes only on a successful purchase, and it does nothing before ShowSkin has
        // stored a skin.
        if(currentSkin != null && appController.PurchaseSkin(currentSkin))
            Hide();
    }

    /// <summary>
    /// Returns null when there is no achievement definition or no entry for its condition type.
    /// Find takes the first matching entry, so later entries for the same type are ignored.
    /// </summary>
    private string GetDescription(SkinBase skin)
    {
        CTAchievementDef acDef = appController.achievementsController.GetAchievementDef(skin.unlockAchievementId);
        if(acDef == null)
            return null;

        DescriptionByAchievementType entry = descByType.Find(d => d.type == acDef.conditionType);
        if(entry == null) 
            return null;
        
        return UniqueInstance<LocalizationManager>.Instance.Localize(entry.locKey);
    }
}
