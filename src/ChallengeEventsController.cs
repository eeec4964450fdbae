/*
 * Rotates a timed challenge event and stores its state in saved data. Init restores the current
 * challenge by asset name and the start time as DateTime ticks. If either is missing, it draws a
 * random challenge and starts the clock now. While the feature is active, Update checks each frame
 * whether the event period has passed or the clock went backwards. If so, it draws a new
 * challenge, resets the seen and done flags, saves and raises onCurrentChallengeEventChanged.
 * Completion marks the event done only for the current event's challenge.
 */
using System;
using System.Collections.Generic;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ChallengeEventSavedData
{
    public string currentChallengeId;
    /// <summary>
    /// DateTime ticks; 0 means no start time has been saved yet.
    /// </summary>
    public long currentEventStartDate;
    public bool currentEventSeen;
    public bool currentEventDone;
}

public class ChallengeEventsController: MonoBehaviour
{
    public ChallengeDef CurrentEventChallenge { get; private set; }
    public DateTime CurrentEventStartTime { get; private set; }
    /// <summary>
    /// Can be briefly negative once the period ends, until the next Update rolls the event over.
    /// </summary>
    public TimeSpan CurrentEventRemainingTime { get { return (CurrentEventStartTime.AddSeconds(metaDef.challengeEventDurationSeconds) - DateTime.UtcNow); } }

    [SerializeField] private SavedDataController savedDataController;
    [SerializeField] private MetaDef metaDef;

    private System.Random random = new System.Random();

    public UnityEvent onCurrentChallengeEventChanged;
    public UnityEvent onCurrentChallengeCompleted;
    public UnityEvent onCurrentChallengeSeen;

    public static bool IsFeatureActive()
    {
        return UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_CHALLENGES_EVENTS, true);
    }

    public bool IsFeatureActiveAndAvailable(int level)
    {
        var result = IsFeatureActive();
        if (UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_CHALLENGES_EVENTS_LATER, true))
        {
            // When the later-rollout variant is on, players below the configured level are also
            // excluded.
            result &= level >= metaDef.onboardingChallengeButtonMinLevel;
        }
        return result;
    }

    public bool CanStartCurrentEvent()
    {
        return IsFeatureActive() && !savedDataController.SavedData.challengeEvent.currentEventDone;
    }

    public bool CurrentEventDone()
    {
        return savedDataController.SavedData.challengeEvent.currentEventDone;
    }

    public bool CurrentEventSeen()
    {
        return savedDataController.SavedData.challengeEvent.currentEventSeen;
    }

    public void MarkCurrentEventAsSeen()
    {
        savedDataController.SavedData.challengeEvent.currentEventSeen = true;
        savedDataController.SaveData();

        onCurrentChallengeSeen.Invoke();
    }

    public void OnChallengeComplete(ChallengeDef challenge)
    {
        if (IsFeatureActive())
        {
            // Fires for any completed challenge, but only the current event's challenge is marked
            // done.
            onCurrentChallengeCompleted.Invoke();
            
            if (challenge == CurrentEventChallenge)
            {
                savedDataController.SavedData.challengeEvent.currentEventDone = true;
                savedDataController.SaveData();
            }
        }
    }

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        var savedEvent = savedDataController.SavedData.challengeEvent;

        if (String.IsNullOrEmpty(savedEvent.currentChallengeId))
        {
            DrawNextEvent(null);
        }
        else
        {
            // A saved name that no longer matches a challenge falls back to a fresh random draw.
            CurrentEventChallenge = metaDef.GetChallenge(savedEvent.currentChallengeId);

            if (CurrentEventChallenge == null)
            {
                DrawNextEvent(null);
            }
        }

        if (savedEvent.currentEventStartDate == 0)
        {
            CurrentEventStartTime = DateTime.UtcNow;
        }
        else
        {
            CurrentEventStartTime = new DateTime(savedEvent.currentEventStartDate);
        }

        savedDataController.SavedData.challengeEvent.currentEventStartDate = CurrentEventStartTime.Ticks;

        // One save at the end persists both any newly drawn challenge id and the start time.
        savedDataController.SaveData();
    }

    private void Update()
    {
        if (IsFeatureActive())
        {
            CheckEventEnded();
        }
    }

    private void CheckEventEnded()
    {
        double totalSeconds = (DateTime.UtcNow - CurrentEventStartTime).TotalSeconds;
        // A negative elapsed time means the clock moved back, which also forces a new event.
        if (totalSeconds >= metaDef.challengeEventDurationSeconds || totalSeconds < 0)
        {
            DrawNextEvent(CurrentEventChallenge);
            CurrentEventStartTime = DateTime.UtcNow;

            // adjust start so it is relative next time
            if (totalSeconds > 0)
            {
                // Keeps the cycle phase: with 86400 s duration and 100000 s elapsed, the new start
                // is 13600 s ago, so it ends in 72800 s. Several missed periods still draw only
                // one new event.
                double outOfBounds = totalSeconds % metaDef.challengeEventDurationSeconds;
                CurrentEventStartTime = CurrentEventStartTime.AddSeconds(-outOfBounds);
            }

            savedDataController.SavedData.challengeEvent.currentEventStartDate = CurrentEventStartTime.Ticks;
            savedDataController.SavedData.challengeEvent.currentEventDone = false;
            savedDataController.SavedData.challengeEvent.currentEventSeen = false;

            savedDataController.SaveData();

            onCurrentChallengeEventChanged.Invoke();
        }
    }

    private void DrawNextEvent(ChallengeDef lastEvent)
    {
        List<ChallengeDef> all = new List<ChallengeDef>(metaDef.allChallenges);
        if (lastEvent != null)
        {
            // The next event never repeats the previous event's challenge type.
            all.RemoveAll(c => c.type == lastEvent.type);
        }
        CurrentEventChallenge = random.ListElem(all);

        // Stored by asset name, which Init later passes to metaDef.GetChallenge.
        savedDataController.SavedData.challengeEvent.currentChallengeId = CurrentEventChallenge.name;
    }


    public void SetCurrentEventUndone()
    {
        savedDataController.SavedData.challengeEvent.currentEventDone = false;

        savedDataController.SaveData();

        onCurrentChallengeEventChanged.Invoke();
    }

    public void ResetCurrentEventTimer()
    {
        CurrentEventStartTime = DateTime.UtcNow;
        savedDataController.SavedData.challengeEvent.currentEventStartDate = CurrentEventStartTime.Ticks;
        
        savedDataController.SaveData();

        onCurrentChallengeEventChanged.Invoke();
    }

    public void NextEventIn(int seconds)
    {
        // Backdates the start so the remaining time equals seconds: with 3600 s duration and 60 s,
        // the start is 3540 s ago.
        CurrentEventStartTime = DateTime.UtcNow - TimeSpan.FromSeconds(metaDef.challengeEventDurationSeconds - seconds);
        savedDataController.SavedData.challengeEvent.currentEventStartDate = CurrentEventStartTime.Ticks;

        savedDataController.SaveData();

        onCurrentChallengeEventChanged.Invoke();
    }
}
