/*
 * Drives the menu button for the current challenge event: its done animation, type icon, unseen
 * notification dot, countdown text and onboarding hint. Setup must run first; it stores the
 * AppController and subscribes Refresh to challenge changes and completions. Update redraws the
 * countdown every frame. StartEvent marks the event and its tutorial as seen, then opens the
 * confirm popup whose play button tries to start the event.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;
using TORVEVIK.UnityToolkit.Localization;

using UnityEngine;
using UnityEngine.UI;

public class UIChallengeEventsButton : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private TextWrapper timer;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private GameObject notif;
    [SerializeField]
    private UIChallengeEventsPopup confirmPopup;
    [SerializeField]
    private GameObject tuto;

    private AppController app;

    public void Setup(AppController app)
    {
        this.app = app;

        this.app.challengeEventsController.onCurrentChallengeEventChanged.AddListener(Refresh);
        this.app.challengeEventsController.onCurrentChallengeCompleted.AddListener(Refresh);

        tuto.gameObject.SetActive(false);
    }

    public void Refresh()
    {
        UpdateState();
        UpdateTimer();

        // If the confirm popup is already open when the event changes, it is shown again with the
        // new challenge.
        if(confirmPopup.isActiveAndEnabled)
            StartEvent();

        // With onboarding active, the hint shows once the player reaches the minimum level and
        // until the event tutorial has been seen.
        if(UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_ONBOARDING, true))
            tuto.gameObject.SetActive(app.GetPlayerLevel() >= app.metaDef.onboardingChallengeButtonMinLevel &&
                                        !app.WasEventTutoSeen());
        else
            tuto.gameObject.SetActive(false);

    }

    private void UpdateState()
    {
        anim.SetBool("Done", app.challengeEventsController.CurrentEventDone());

        MetaDef.ChallengeTypeDef def = app.metaDef.GetChallengeTypeDef(app.challengeEventsController.CurrentEventChallenge.type);
        if(def != null)
        {
            icon.sprite = def.icon;
        }

        notif.SetActive(!app.challengeEventsController.CurrentEventSeen());
    }

    private void UpdateTimer()
    {
        var time = app.challengeEventsController.CurrentEventRemainingTime;

        // TimeSpan.Hours is only the hours part, so 1 day 2 h 5 m 9 s shows as 02h 05m 09s.
        timer.text = string.Format("{0:00}h {1:00}m {2:00}s", time.Hours, time.Minutes, time.Seconds);
    }

    private void Update()
    {
        UpdateTimer();
    }

    public void StartEvent()
    {
        app.challengeEventsController.MarkCurrentEventAsSeen();
        tuto.gameObject.SetActive(false);
        app.SetEventTutoSeen();
        confirmPopup.Show(app, app.challengeEventsController.CurrentEventChallenge, () =>
        {
            app.TryStartCurrentEvent();
        });

        // Runs after marking the event seen, so the notification dot hides.
        UpdateState();
    }
}
