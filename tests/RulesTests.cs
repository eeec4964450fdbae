/*
 * Checks rules that need no scene: play-day streaks, saga zone lookup, tracker query strings,
 * feature flags by cohort, interstitial gating, save persistence and challenge rotation.
 * Definitions and components are built in code from name and value pairs, and Frames advances the
 * engine so that Update-driven controllers run.
 */
using System;
using System.Collections.Generic;
using Dalmevan.Sauce.Internal.Analytics.Trackers;
using TORVEVIK.UnityToolkit.ABTests;
using UnityEngine;
using Xunit;
using static Example.Build;

namespace Tests
{
    /// <summary>The rules that hold without a scene: streaks, zones, trackers, cohorts, ads, saves, challenge rotation.</summary>
    public class RulesTests : GameTest
    {
        /// <summary>
        /// Refreshing on the same day returns false. Any later calendar day returns true, even two
        /// minutes past midnight. A missed day, or a day earlier than the last one, restarts the
        /// streak at 1.
        /// </summary>
        [Fact]
        public void PlayDayStreakGrowsOnTheNextDayAndRestartsAfterAGap()
        {
            var data = new ConsecutiveDaysOfPlayData();
            ConsecutiveDaysOfPlayController.InitData(new DateTime(2024, 3, 3, 22, 0, 0), data);
            Assert.Equal(1, data.daysInRow);
            Assert.False(ConsecutiveDaysOfPlayController.RefreshData(new DateTime(2024, 3, 3, 23, 59, 0), data));
            Assert.True(ConsecutiveDaysOfPlayController.RefreshData(new DateTime(2024, 3, 4, 0, 1, 0), data));
            Assert.True(ConsecutiveDaysOfPlayController.RefreshData(new DateTime(2024, 3, 5, 23, 0, 0), data));
            Assert.Equal(3, data.daysInRow);
            Assert.True(ConsecutiveDaysOfPlayController.RefreshData(new DateTime(2024, 3, 7, 8, 0, 0), data));
            Assert.Equal(1, data.daysInRow);
            Assert.True(ConsecutiveDaysOfPlayController.RefreshData(new DateTime(2024, 3, 6, 8, 0, 0), data));
            Assert.Equal(1, data.daysInRow);
        }

        /// <summary>
        /// The zones hold 10 + 5 = 15 levels, so levels 10–14 are in the second zone and level 17
        /// wraps to 17 mod 15 = 2, in the first.
        /// </summary>
        [Fact]
        public void SagaZoneOfALevelFollowsTheZoneSizesAndWrapsAround()
        {
            var first = new SagaMapZoneDef { levelCount = 10 };
            var second = new SagaMapZoneDef { levelCount = 5 };
            var meta = So<MetaDef>("Meta", "mapZones", A(first, second));
            Assert.Same(first, meta.GetSagaZoneOfLevel(0));
            Assert.Same(first, meta.GetSagaZoneOfLevel(9));
            Assert.Same(second, meta.GetSagaZoneOfLevel(10));
            Assert.Same(second, meta.GetSagaZoneOfLevel(14));
            Assert.Same(first, meta.GetSagaZoneOfLevel(17));
        }

        [Fact]
        public void TrackerQueryNeedsAnEventNameAndSkipsEmptyKeys()
        {
            // The entry with an empty key is dropped from the query, and an empty event name makes
            // ToString throw.
            var p = new TrackersParams { event_name = "app_open", parameters = new Dictionary<string, string> { ["platform"] = "android", [""] = "x" } };
            Assert.Equal("?event_name=app_open&platform=android", p.ToString());
            p.event_name = "";
            Assert.ThrowsAny<Exception>(() => p.ToString());
        }

        [Fact]
        public void FeatureFollowsItsDefaultUnlessThePlayersCohortChangesIt()
        {
            var def = So<ABFeaturesDef>("Features", "features", A(new ABFeature
            {
                key = "Bonus", active = false, modifierCohort = new List<ABCohortModifier> { new ABCohortModifier { cohort = "B", active = true } }
            }));
            // Bonus is off by default and only cohort B turns it on. An unknown key returns the
            // default passed in. ClearCache is needed after each cohort change, or the earlier
            // answer is reused.
            var ab = Add<ABFeaturesController>(new GameObject("AB"), "def", def);
            Assert.False(ab.IsFeatureActive("Bonus"));
            Assert.True(ab.IsFeatureActive("Unknown", true));
            PlayerPrefs.SetString("DalmevanSauce_Cohort", "A");
            ab.ClearCache();
            Assert.False(ab.IsFeatureActive("Bonus"));
            PlayerPrefs.SetString("DalmevanSauce_Cohort", "B");
            ab.ClearCache();
            Assert.True(ab.IsFeatureActive("Bonus"));
        }

        /// <summary>
        /// Splitting on the marker gives one more piece than there are matches.
        /// </summary>
        int InterstitialsShown() => Log.ToString().Split("ShowInterstitialAd").Length - 1;

        [Fact]
        public void InterstitialWaitsForItsDelaysAndGames()
        {
            // One ad shows after 70 frames; the next needs a further game start and more frames.
            // Every call with a callback runs it, shown or not, hence 4 completions from 2 ads.
            DalmevanSauce.SetInterstitialAdsDisplayConditions(1, 2, 1);
            DalmevanSauce.OnGameStarted();
            DalmevanSauce.ShowInterstitial(null);
            Assert.Equal(0, InterstitialsShown());
            Frames(70);
            int completed = 0;
            DalmevanSauce.ShowInterstitial(() => completed++);
            Assert.Equal(1, InterstitialsShown());
            Frames(70);
            DalmevanSauce.ShowInterstitial(() => completed++);
            Assert.Equal(1, InterstitialsShown());
            DalmevanSauce.OnGameStarted();
            DalmevanSauce.ShowInterstitial(() => completed++);
            Assert.Equal(1, InterstitialsShown());
            Frames(60);
            DalmevanSauce.ShowInterstitial(() => completed++);
            Assert.Equal(2, InterstitialsShown());
            Assert.Equal(4, completed);
        }

        [Fact]
        public void SaveIsReadBackAfterARestart()
        {
            var saved = new GameObject("Saved").AddComponent<SavedDataController>();
            Assert.True(saved.SavedData.vibrationEnabled);
            saved.SavedData.canonSkin = "Canon_Gold";
            saved.SavedData.purchasedSkins.Add("Amb_Candy");
            saved.SavedData.vibrationEnabled = false;
            saved.SaveData();
            // Reset stands for an app restart, so the new controller must load what SaveData
            // wrote; vibration is on by default.
            EngineHost.Reset();
            var again = new GameObject("Saved").AddComponent<SavedDataController>().SavedData;
            Assert.Equal("Canon_Gold", again.canonSkin);
            Assert.Equal(new[] { "Amb_Candy" }, again.purchasedSkins);
            Assert.False(again.vibrationEnabled);
        }

        [Fact]
        public void ChallengeEventRotatesToAnotherTypeOnAFixedCycle()
        {
            var meta = So<MetaDef>("Meta", "challengeEventDurationSeconds", 3600,
                "allChallenges", A(So<ChallengeDef>("Rush", "type", ChallengeType.TIMED), So<ChallengeDef>("Fight", "type", ChallengeType.BOSS)));
            var go = new GameObject("Events");
            Add<ABFeaturesController>(go, "def", So<ABFeaturesDef>("Features"));
            var saved = go.AddComponent<SavedDataController>();
            var ev = saved.SavedData.challengeEvent;
            ev.currentChallengeId = "Rush";
            // Started 9000 s ago with 3600 s events is 2.5 cycles, so the current cycle has 1800 s
            // left. Rush rotates to Fight, and the done and seen flags clear.
            ev.currentEventStartDate = DateTime.UtcNow.AddSeconds(-9000).Ticks;
            ev.currentEventDone = ev.currentEventSeen = true;
            saved.SaveData();
            var events = Add<ChallengeEventsController>(go, "savedDataController", saved, "metaDef", meta);
            int changes = 0;
            events.onCurrentChallengeEventChanged.AddListener(() => changes++);
            Frames(1);
            Assert.Equal("Fight", events.CurrentEventChallenge.name);
            Assert.InRange(events.CurrentEventRemainingTime.TotalSeconds, 1790, 1800);
            Assert.False(events.CurrentEventDone() || events.CurrentEventSeen());
            Frames(1);
            // Only one change fires across the two frames.
            Assert.Equal(1, changes);

            // A clock moved back starts a new full event now.
            events.NextEventIn(4000);
            // The 4000 s asked for is more than one 3600 s event, so a full new event starts and
            // rotates back to Rush.
            Frames(1);
            Assert.Equal("Rush", events.CurrentEventChallenge.name);
            Assert.InRange(events.CurrentEventRemainingTime.TotalSeconds, 3590, 3600);
        }
    }
}
