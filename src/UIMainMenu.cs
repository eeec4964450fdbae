/*
 * Drives the main menu screen. It mirrors the player's level, best score, skin progress, saga-map
 * access and settings toggles, and forwards button presses to the AppController and to
 * DalmevanSauce calls. Start hooks controller events so the skin and saga-map buttons redraw when
 * their data changes, and Show redraws everything each time the menu is displayed. appController
 * comes from UIMenu.Setup, which must run before Start or Show use it. The settings panel state is
 * kept in settingsMenuOn and pushed to an animator bool on every change.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine.UI;
using UnityEngine.Events;
using TORVEVIK.UnityToolkit.ABTests;

public class UIMainMenu : UIMenu
{
    [SerializeField] private bool showCrossPromo = false;

    [SerializeField] private TextWrapper version;
    [SerializeField] private UIIncrementableCounter level;
    [SerializeField] private UIIncrementableCounter bestScore;
    [SerializeField] private GameObject noAds;
    [SerializeField] private GameObject restorePurchase;
    [SerializeField] Toggle vibrationToggle;
    [SerializeField] Toggle soundsToggle;
    [SerializeField] private GameObject gdprButton;
    [SerializeField] private Animator settingsMenuAnim;
    [SerializeField] private GameObject leaderboardButton;
    [SerializeField] private UISkinsSelection skinsSelection;
    [SerializeField] private Image skinButtonGauge;
    [SerializeField] private GameObject skinButtonNotif;

    [Header("Saga map")]
    [SerializeField] private UISagaMap sagaMapSelf = null;
    [SerializeField] private UISagaMapMenu sagaMapMenu = null;
    [SerializeField] private GameObject sagaMapBtn = null;
    [SerializeField] private GameObject sagaMapNotif = null;

    public bool settingsMenuOn;

    public void Start()
    {
        // The button stays hidden until the applicability callback requested in Show reports
        // otherwise.
        gdprButton.SetActive(false);
        appController.onIapUpdated.AddListener(UpdateIapButtons);
        appController.onNewSkinsListChanged.AddListener(UpdateSkinsButton);
        appController.onLevelChanged.AddListener(OnLevelChanged);
        appController.challengeEventsController.onCurrentChallengeEventChanged.AddListener(UpdateSagaMapButton);
        appController.challengeEventsController.onCurrentChallengeSeen.AddListener(UpdateSagaMapButton);

        InitVibrate();
        InitSounds();

        // The settings panel always starts closed, so settingsMenuOn and the animator agree from
        // the first frame.
        ToggleMenu(false);
    }

    /// <summary>
    /// This runs from UIMenu.Setup, so the embedded map has the controller before the first Show
    /// calls its Refresh.
    /// </summary>
    public override void OnSetup()
    {
        base.OnSetup();
        if(sagaMapSelf)
        {
            sagaMapSelf.Setup(appController);
        }
    }

    public override void Show()
    {
        base.Show();

        if (version != null)
        {
            version.text = VersionUtils.GetVersionData().GetVersionLongName();
        }

        if(bestScore)
        {
            bestScore.Init(appController.GetBestScore());
        }

        if(level)
        {
            // The display adds one to the stored level, so a stored level of 0 appears as 1.
            level.Init(appController.GetPlayerLevel()+1);
        }

        if (showCrossPromo)
        {
            DalmevanSauce.ShowCrossPromo();
        }
        DalmevanSauce.ShowBanner();
        DalmevanSauce.ShowGDPRBanner();

        // The answer arrives in GdprApplicabilityCallback, which either shows the GDPR button or
        // keeps it hidden.
        DalmevanSauce.RequestGdprApplicability(GdprApplicabilityCallback);

        UpdateIapButtons();
        leaderboardButton.gameObject.SetActive(appController.socialController.HasLeaderboard(LeaderboardAppId.DEFAULT));

        UpdateSkinsButton();
        UpdateSagaMapButton();
        if(sagaMapSelf)
        {
            sagaMapSelf.Refresh();
        }
    }

    public override void Hide()
    {
        base.Hide();
        DalmevanSauce.HideCrossPromo();
    }

    public void StartGame()
    {
        appController.Go();
    }

    public void Update()
    {
    }

    void OnLevelChanged()
    {
    }

    public void ShowLeaderboard()
    {
        appController.socialController.ShowLeaderboard(LeaderboardAppId.DEFAULT);
    }

    public void UpdateIapButtons()
    {
    }

    public void HideLogo()
    {
        animator.SetTrigger("HideLogo");
    }

    public void OpenSkins()
    {
        skinsSelection.Show();
    }

    void UpdateSkinsButton()
    {
        skinButtonNotif.SetActive(appController.HasAnyNewSkin());
        // The gauge fill is the unlocked share: 3 of 12 skins gives 0.25. The float casts stop the
        // division from truncating to 0.
        skinButtonGauge.fillAmount = (float)appController.GetUnlockedSkinsCount() / (float)appController.GetTotalSkinsCount();
    }

    void UpdateSagaMapButton()
    {
        if(sagaMapBtn)
        {
            // The button needs the saga-map feature. When onboarding is also active, it also waits
            // for the player level: a minimum of 5 keeps it hidden at level 3.
            bool active = UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_SAGA_MAP);
            if(UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_ONBOARDING))
            {
                active &= appController.GetPlayerLevel() >= appController.metaDef.onboardingMapButtonMinLevel;
            }

            sagaMapBtn.SetActive(active);
        }

        if(sagaMapNotif)
        {
            // The badge appears only while a challenge event is available at the player's level
            // and the current event has not been seen.
            sagaMapNotif.SetActive(appController.challengeEventsController.IsFeatureActiveAndAvailable(appController.GetPlayerLevel()) && !appController.challengeEventsController.CurrentEventSeen());
        }
    }

    public void OpenSagaMenu()
    {
        if(sagaMapMenu)
        {
            sagaMapMenu.Show();
        }
    }

    public void InitVibrate()
    {
        // The toggles are seeded from AppSettings, and ToggleVibrate and ToggleAudio write user
        // changes back.
        vibrationToggle.isOn = UniqueInstance<AppSettings>.Instance.VibrationsEnabled;
    }

    public void InitSounds()
    {
        soundsToggle.isOn = UniqueInstance<AppSettings>.Instance.AudioEnabled;
    }

    public void ToggleVibrate(bool on)
    {
        UniqueInstance<AppSettings>.Instance.VibrationsEnabled = on;
    }

    public void ToggleAudio(bool on)
    {
        UniqueInstance<AppSettings>.Instance.AudioEnabled = on;
    }

    /// <summary>
    /// Flips the panel by passing the inverse of settingsMenuOn to the overload below.
    /// </summary>
    public void ToggleMenu()
    {
        ToggleMenu(!settingsMenuOn);
    }

    public void ToggleMenu(bool on)
    {
        settingsMenuOn = on;
        this.settingsMenuAnim.SetBool("visible", on);
    }

    void GdprApplicabilityCallback(bool applicable)
    {
        gdprButton.SetActive(applicable);
    }

    public void ShowGdpr()
    {
        DalmevanSauce.ShowGDPRSettings();
    }
}
