/*
 * End-to-end tests of the game, each driving a fresh launch through GameTest's helpers. Press and
 * Run send host commands such as press, toggle, tap, wait and type. Assertions read the printed
 * screen description from ScreenText, the captured console log, or the AppController's state
 * directly. Many tests tap the fixed point 540 1850 to throw a ball, tap objects listed by Seen to
 * hit them, and wait in half-second steps so that timed game logic advances. Saved writes a save
 * before Launch so the run starts at a given level index and cohort.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>One test for each job of the game, played through the host's scene and commands.</summary>
    public class JobsTests : GameTest
    {
        [Fact]
        public void StartShowsLoadingThenTheMainMenuAndSetsUpStreakAchievementsAndEvent()
        {
            // Launching without the 3.5 s wait leaves the loading scene on screen, so its text can
            // be read before the 3 s wait below brings up the main menu.
            Launch(false);
            Assert.Contains("Loading...", ScreenText());
            Run("wait 3");
            var app = Object.FindObjectOfType<AppController>();
            var screen = ScreenText();
            Assert.Contains("MainMenu {Visible}", screen);
            Assert.Contains("Level \"1\"", screen);
            Assert.Contains("BestScore \"0\"", screen);
            Assert.Matches("Version \"v\\d", screen);
            Assert.Contains("ShowBanner android-banner", Log.ToString());
            // A first session counts as one day in a row, which is also the progress of days_2;
            // level_2 already has progress 1 before any level is played.
            Assert.Equal(1, app.savedDataController.SavedData.consecutiveDays.daysInRow);
            Assert.Equal(1, Progress(app, "days_2"));
            Assert.Equal(1, Progress(app, "level_2"));
            Assert.NotEmpty(app.savedDataController.SavedData.challengeEvent.currentChallengeId);
        }

        [Fact]
        public void PlayingALevelClearsItAndContinueGoesToTheNextOne()
        {
            var app = Launch();
            Press("Play");
            var started = ScreenText();
            Assert.Contains("CoreGame {Visible}", started);
            // The level counter prints 1 on the line after the LEVEL label for the first level.
            Assert.Contains("Text \"LEVEL\"\n  Count \"1\"", started);
            Assert.Contains("ShootTuto", started);
            Assert.True(PlayLevel(app));
            int score = app.coreGame.Score;
            Assert.True(score > 0);
            var screen = ScreenText();
            Assert.Contains("ScorePop(Clone) x", screen);
            Assert.Contains("\"+\" \"10\"", screen);
            Assert.Contains("Message \"Great!\"", screen);
            Assert.Contains("LevelClearedCurrency(Clone)", screen);
            Assert.Contains($"Score \"{score}\"", screen);
            // Clearing the first level from an empty save awards 15 currency and shows a +10 score
            // pop. After Continue, those 15 are the player's whole currency and this run's score
            // is the best score.
            Assert.Contains("CurrencyWon \"15\"", screen);
            Press("Continue");
            // Continue tries an interstitial, which its display conditions refuse at this point in
            // a fresh save.
            Assert.Contains("Interstitial not shown: display conditions not met", Log.ToString());
            Assert.Equal(15, app.GetCurrencies());
            Assert.Equal(1, app.GetPlayerLevel());
            Assert.Equal(score, app.GetBestScore());
            // Level indices are zero-based while the menu shows them one-based: after clearing
            // index 0 the current index is 1 and the menu reads Level 2. The log holds
            // Level:0:Started and Level:1:Won.
            Assert.Equal(1, app.coreGame.CurrentLevelIdx);
            Assert.Contains("Level:0:Started", Log.ToString());
            Assert.Contains("Level:1:Won", Log.ToString());
            Assert.Contains("Level \"2\"", ScreenText());
            Assert.Contains("Count \"2\"", ScreenText());
        }

        /// <summary>Throws every ball of the section at the sky.</summary>
        static void ThrowAllBalls(AppController app)
        {
            // Each tap at the bottom-centre point throws one ball, so the loop ends when the count
            // reaches zero. If a tap did not lower the count, the loop would never end.
            while (app.coreGame.RemainingBallCount > 0)
            {
                Run("tap 540 1850");
            }
        }

        [Fact]
        public void OutOfBallsGivesGameOverWithACountdownAndOneContinue()
        {
            var app = Launch();
            Press("Play");
            Run("wait 1.5");
            // After AddBalls the count is MaxBallCount + 2, checked before any throw.
            Press("AddBalls");
            Assert.Equal(app.coreGame.MaxBallCount + 2, app.coreGame.RemainingBallCount);
            ThrowAllBalls(app);
            // Game over is not immediate. Two seconds after the last throw the panel is still
            // absent, and after 3.5 s it shows without Retry, so a continue is offered first.
            Run("wait 2");
            Assert.DoesNotContain("GameOver", ScreenText());
            Run("wait 1.5");
            var screen = ScreenText();
            Assert.Contains("GameOver {Visible}", screen);
            Assert.DoesNotContain("Retry", screen);
            Run("wait 2");
            // Two seconds into the panel, the continue countdown reads 3 or 4.
            Assert.Matches("ContinueTimer \"[34]\"", ScreenText());
            Press("Continue");
            // Continuing gives three balls and counts toward continue_1. When those balls are
            // thrown too, the next game over offers Retry instead of another continue.
            Assert.Equal(3, app.coreGame.RemainingBallCount);
            Assert.Equal(1, Progress(app, "continue_1"));
            Assert.DoesNotContain("GameOver", ScreenText());
            ThrowAllBalls(app);
            Run("wait 4");
            Assert.Contains("Retry", ScreenText());
            // Retry returns to the main menu with the core game back in WARMUP.
            Press("Retry");
            Assert.Contains("MainMenu {Visible}", ScreenText());
            Assert.Equal(CoreController.GameState.WARMUP, app.coreGame.CurrentState);
        }

        [Fact]
        public void FireModeFillsFromHitsAndItsButtonFiresTheMachineGunBurst()
        {
            Saved(1);
            var app = Launch();
            Press("Play");
            Run("wait 1.5");
            // The fire mode button is found by its name prefix and state flags. It starts neither
            // firing nor ready, and no fire prompt is shown.
            var button = Regex.Match(ScreenText(), @"(FireMode\w*) \[button\] \{!Fire !Ready\}").Groups[1].Value;
            Assert.DoesNotContain("Tap to fire!", ScreenText());
            // InfiniteBalls on the debug panel keeps the ball supply from running out while hits
            // fill fire mode; Close hides the panel before play.
            Press("DebugToggle");
            Press("InfiniteBalls", "toggle");
            Press("Close");
            // Taps bosses, targets or bombs until fire mode is ready, at most 40 times. It then
            // waits up to 5 s for the game to be back in STARTED before reading the button.
            for (int i = 0; i < 40 && !app.coreGame.FireModeReady; i++)
            {
                if (!TapAt("boss", "target", "bomb"))
                {
                    Run("wait 0.5");
                }
            }
            for (int i = 0; i < 10 && app.coreGame.CurrentState != CoreController.GameState.STARTED; i++)
            {
                Run("wait 0.5");
            }
            var screen = ScreenText();
            Assert.Contains(button + " [button] {!Fire Ready}", screen);
            Assert.Contains("Tap to fire!", screen);
            // Pressing the ready button marks the fire mode tutorial as seen.
            Press(button);
            Assert.True(app.savedDataController.SavedData.fireModeTutoSeen);
            // One throw after that releases a burst of 5 balls without lowering the remaining
            // count, and empties the fire mode score.
            int balls = app.coreGame.RemainingBallCount, thrown = 0;
            app.coreGame.onThrowBall.AddListener(() => thrown++);
            Run("tap 540 1850");
            Run("wait 1");
            Assert.Equal(5, thrown);
            Assert.Equal(balls, app.coreGame.RemainingBallCount);
            Assert.Equal(0, app.coreGame.FireModeScore);
        }

        [Fact]
        public void PickupsGiveABombBallAndTheMachineGunWithItsTutorialAndBombsChain()
        {
            var app = Launch();
            Press("Play");
            // Clears section 0 by tapping targets only, waiting half a second whenever none is in
            // view.
            while (app.coreGame.CurrentSectionIdx == 0)
            {
                if (!TapAt("target"))
                {
                    Run("wait 0.5");
                }
            }
            Run("wait 1.5");
            // Section 1 shows a bomb. After one bomb is tapped and a second has passed, no bomb is
            // seen any more.
            var bomb = Seen().First(s => s.kind == "bomb");
            Run($"tap {bomb.x} {bomb.y}");
            Run("wait 1");
            Assert.DoesNotContain(Seen(), s => s.kind == "bomb");
            while (app.coreGame.CurrentSectionIdx == 1)
            {
                if (!TapAt("target"))
                {
                    Run("wait 0.5");
                }
            }
            Run("wait 2");
            // In the following section, the first pickup hit makes the next ball explosive without
            // costing a ball and adds 20 + 10 = 30 to the score taken just before the tap.
            int score = app.coreGame.Score, balls = app.coreGame.RemainingBallCount;
            Assert.True(TapAt("pickup"));
            Run("wait 1");
            Assert.True(app.coreGame.NextIsExplosing);
            Assert.Equal(balls, app.coreGame.RemainingBallCount);
            Assert.Equal(score + 20 + 10, app.coreGame.Score);
            // The second pickup loads 5 machine-gun balls and shows its prompt. A tap on the boss
            // and one second bring the count to 0, hide the prompt and mark the machine gun
            // tutorial as seen.
            Assert.True(TapAt("pickup"));
            Run("wait 1");
            Assert.Equal(5, app.coreGame.MachineGunBallCount);
            Assert.Contains("Machine gun! Tap fast", ScreenText());
            Assert.True(TapAt("boss"));
            Run("wait 1");
            Assert.Equal(0, app.coreGame.MachineGunBallCount);
            Assert.DoesNotContain("Machine gun! Tap fast", ScreenText());
            Assert.True(app.savedDataController.SavedData.machineGunTutoSeen);
        }

        [Fact]
        public void BackAndConfirmQuitTheLevelToTheMenu()
        {
            var app = Launch();
            Press("Play");
            // Back asks for confirmation, and Cancel returns to the visible game with the question
            // gone. Back then Confirm goes to the main menu and puts the game back in WARMUP.
            Press("Back");
            Assert.Contains("Quit this level?", ScreenText());
            Press("Cancel");
            Assert.Contains("CoreGame {Visible}", ScreenText());
            Assert.DoesNotContain("Quit this level?", ScreenText());
            Press("Back");
            Press("Confirm");
            Assert.Contains("MainMenu {Visible}", ScreenText());
            Assert.Equal(CoreController.GameState.WARMUP, app.coreGame.CurrentState);
        }

        [Fact]
        public void SkinsAreFreeUnlockedByAchievementOrBoughtAndRefusedWithoutCurrency()
        {
            var app = Launch();
            Press("Skins");
            // Of three cannon skins only one is unlocked at first. Slot 2 is tied to the Throw 20
            // balls achievement, shows progress 0/20 and offers no Buy.
            Assert.Contains("Count \"1/3 unlocked\"", ScreenText());
            Press("CanonSlot(Clone)#2");
            var screen = ScreenText();
            Assert.Contains("Caption \"Throw 20 balls\"", screen);
            Assert.Contains("Ratio \"0/20\"", screen);
            Assert.DoesNotContain("Buy", screen);
            Press("Close#2");
            Press("CanonSlot(Clone)#3");
            // Slot 3 costs 50. Buy with 0 currency leaves it locked; with 60 written straight into
            // the inventory it unlocks and leaves 60 − 50 = 10.
            Assert.Contains("Cost \"50\"", ScreenText());
            Press("Buy");
            Assert.Contains("LockedSkin {Visible}", ScreenText());
            Assert.Equal(0, app.GetCurrencies());
            app.savedDataController.SavedData.inventory.SetCount(SavedDataTUType.CURRENCY, 60);
            Press("Buy");
            Assert.DoesNotContain("LockedSkin", ScreenText());
            Assert.Equal(10, app.GetCurrencies());
            // Pressing an unlocked slot equips its cannon, which the screen reports; slot 1
            // switches back to the classic cannon.
            Press("CanonSlot(Clone)#3");
            Assert.Contains("cannon Canon_Ruby", ScreenText());
            Assert.Contains("Count \"2/3 unlocked\"", ScreenText());
            Press("CanonSlot(Clone)#1");
            Assert.Contains("cannon Canon_Classic", ScreenText());

            Press("Close");
            Press("Play");
            Press("DebugToggle");
            Press("InfiniteBalls", "toggle");
            Press("Close");
            Run("wait 1.5");
            // With infinite balls, 20 throws fill slot 2's achievement, so the game announces a
            // new cannon, and the slot later equips the gold cannon.
            for (int i = 0; i < 20; i++)
            {
                Run("tap 540 1850");
            }
            Assert.Contains("New cannon!", ScreenText());
            Press("Back");
            Press("Confirm");
            Press("Skins");
            Press("CanonSlot(Clone)#2");
            Assert.Contains("cannon Canon_Gold", ScreenText());
        }

        [Fact]
        public void AmbiancePanelSelectsAnUnlockedAmbianceOrTheRandomOne()
        {
            var app = Launch();
            Press("Skins");
            Press("AmbiancesTab");
            var screen = ScreenText();
            // The ambiance tab lists four slots. Slot 3 opens a caption instead of selecting, slot
            // 2 stores Amb_Day, and slot 1 stores an empty name, the random choice.
            Assert.Contains("AmbianceSlot(Clone) x4", screen);
            Press("AmbianceSlot(Clone)#3");
            Assert.Contains("Caption", ScreenText());
            Press("Close#2");
            Press("AmbianceSlot(Clone)#2");
            Assert.Equal("Amb_Day", app.savedDataController.SavedData.ambianceSkin);
            Assert.Contains("ambiance Day", ScreenText());
            Press("AmbianceSlot(Clone)#1");
            Assert.Equal("", app.savedDataController.SavedData.ambianceSkin);
        }

        [Fact]
        public void ClearingALevelCountsAchievementsAndUnlocksTheirSkinWithANotification()
        {
            var app = Launch();
            int thrown = 0;
            // Counts throws from before Play so that balls_20 progress can be compared with the
            // exact number thrown while clearing the level.
            app.coreGame.onThrowBall.AddListener(() => thrown++);
            Press("Play");
            Assert.True(PlayLevel(app));
            Assert.Equal(thrown, Progress(app, "balls_20"));
            Assert.Equal(1, Progress(app, "games_3"));
            // Clearing the first level completes level_2. The second ambiance skin, Amb_Night, is
            // then unlocked and its notification shows.
            Assert.True(app.achievementsController.IsDone(app.achievementsController.GetAchievementDef("level_2"), app.achievementsController.GetState(app.achievementsController.GetAchievementDef("level_2"), false)));
            var screen = ScreenText();
            Assert.Contains("SkinNotif sprite=Amb_Night {Show}", screen);
            Assert.Contains("New ambiance!", screen);
            Assert.True(app.IsSkinUnlocked(app.metaDef.ambiancesSkins[1]));
        }

        [Fact]
        public void LevelMapShowsAfterAZoneChangeListsLevelsAndGivesTheZoneAmbiance()
        {
            // A Saga_Map save at level index 0 starts in the Day ambiance. Clearing one level and
            // continuing opens the map in the Night ambiance, with the first level button marked
            // done.
            Saved(0, "Saga_Map");
            var app = Launch();
            Assert.Contains("ambiance Day", ScreenText());
            Press("Play");
            Assert.True(PlayLevel(app));
            Press("Continue");
            var screen = ScreenText();
            Assert.Contains("SagaMap {Visible}", screen);
            Assert.Contains("ambiance Night", screen);
            Assert.Matches("LevelButton\\(Clone\\) x\\d+:.*\"1\" \"done\"", screen);
            Press("Close");
            Assert.DoesNotContain("SagaMap", ScreenText());
            Press("Map");
            Assert.Contains("SagaMap {Visible}", ScreenText());
            // Relaunching from a save at level index 20 puts more than 20 level buttons on the
            // map.
            Saved(20, "Saga_Map");
            Launch();
            Press("Map");
            Assert.True(Object.FindObjectsOfType<UILevelButton>().Length > 20);
        }

        [Fact]
        public void ChallengeEventIsOpenedFromTheMapPlayedAndCompleted()
        {
            Saved(1, "Challenges_Events");
            var app = Launch();
            Press("Map");
            // The Challenges_Events cohort's map shows an event timer just under one hour.
            Assert.Matches("Timer \"00h 59m \\d\\ds\"", ScreenText());
            Press("ChallengeButton");
            Assert.Contains("ChallengePopup {Visible}", ScreenText());
            // Play#2 starts the event's challenge from the popup; clearing it is given up to 80
            // taps.
            Press("Play#2");
            var challenge = app.coreGame.CurrentChallenge;
            Assert.Same(app.challengeEventsController.CurrentEventChallenge, challenge);
            Assert.Contains($"ChallengeTitle \"{challenge.displayName}\"", ScreenText());
            Assert.True(PlayLevel(app, 80));
            Assert.True(app.challengeEventsController.CurrentEventDone());
            Assert.Equal(1, Progress(app, "challenges_3"));
            // Finishing the challenge completes the event and counts toward challenges_3. It logs
            // no :Won line, leaves the player level at 1, and the event cannot be started again.
            Assert.DoesNotContain(":Won", Log.ToString());
            Assert.Equal(1, app.GetPlayerLevel());
            Press("Continue");
            Assert.Contains("SagaMap {Visible}", ScreenText());
            Assert.False(app.challengeEventsController.CanStartCurrentEvent());
        }

        [Fact]
        public void SettingsTogglesAreKeptAcrossLaunches()
        {
            Launch();
            Press("Settings");
            Assert.Contains("SettingsPanel {visible}", ScreenText());
            // Vibration and sound turned off are still shown off after the relaunch, and a throw
            // then logs no [vibration] line.
            Press("Vibration", "toggle");
            Press("Sound", "toggle");
            Launch();
            var screen = ScreenText();
            Assert.Contains("Vibration [toggle off]", screen);
            Assert.Contains("Sound [toggle off]", screen);
            Press("Play");
            Run("tap 540 1850");
            Assert.DoesNotContain("[vibration]", Log.ToString());
        }

        [Fact]
        public void PremiumIsRefusedUnpaidThenBoughtRestoredAndDisabled()
        {
            Launch();
            Screen.SetResolution(1080, 2340, false);
            Press("NoAds");
            // With the taller 1080 × 2340 resolution set, the banner background's IphoneX child is
            // active after pressing NoAds.
            Assert.True(Object.FindObjectOfType<UIBannerBG>().transform.Find("IphoneX").gameObject.activeSelf);
            Assert.Contains("payment declined", Log.ToString());
            Assert.Contains("Purchase failure PaymentDeclined", Log.ToString());
            Assert.False(DalmevanSauce.IsPremium());
            StoreStandIn.PayNextPurchase = true;
            Press("NoAds");
            Assert.True(DalmevanSauce.IsPremium());
            // Once premium is on, interstitials and banners are refused. Restore reaches
            // RestorePurchases, premium survives a relaunch, and DisablePremium on the debug panel
            // turns it off.
            DalmevanSauce.ShowInterstitial(null, true);
            Assert.Contains("Interstitial not shown: premium", Log.ToString());
            Assert.Contains("ShowBanner android-banner False", Log.ToString());
            Press("Settings");
            Press("Restore");
            Assert.Contains("RestorePurchases", Log.ToString());
            Launch();
            Assert.Contains("Banner not shown: premium", Log.ToString());
            Press("DebugToggle");
            Press("DisablePremium");
            Assert.False(DalmevanSauce.IsPremium());
        }

        [Fact]
        public void LeaderboardListsTheBestScoreAndGdprSettingsShowTheConsent()
        {
            var app = Launch();
            Press("Play");
            Assert.True(PlayLevel(app));
            Press("Continue");
            Press("Back");
            Press("Confirm");
            Press("Leaderboard");
            // The leaderboard logs the best score under its board id. Reporting 50 for score_500
            // then shows as 50% in the achievements list.
            Assert.Contains($"CgkI_best_score: best {app.GetBestScore()}", Log.ToString());
            app.socialController.ReportAchievement("score_500", 50);
            app.socialController.ShowAchievements();
            Assert.Contains("score_500: 50%", Log.ToString());
            Press("Settings");
            Press("Gdpr");
            Assert.Contains("GDPR settings: applies: True, answered: True, consent given: True", Log.ToString());
        }

        [Fact]
        public void ArModeAsksPermissionPlacesTheGameAndShowsHelp()
        {
            var app = Launch();
            // Turning AR on requests camera permission, which is granted, and switches to the AR
            // ambiance before any surface is tracked.
            Press("ArToggle", "toggle");
            Assert.Contains("[Permissions] granted android.permission.CAMERA", Log.ToString());
            Assert.True(app.arDirector.IsArOn);
            Assert.False(app.arDirector.IsTracking);
            Assert.Contains("ambiance AR", ScreenText());
            Press("ArHelp");
            Assert.Contains("Point the camera at a flat surface", ScreenText());
            Press("Close");
            Press("Play");
            Run("wait 1.5");
            // Without tracking, the game reports Surface lost. The plane finder stub hit-tests
            // only after running for a second, so after the 1.5 s wait a tap at the screen centre
            // places the game and tracking begins.
            Assert.Contains("Surface lost", ScreenText());
            Run("tap 540 960");
            Assert.True(app.arDirector.IsTracking);
            Assert.DoesNotContain("Surface lost", ScreenText());
            Press("ArToggle", "toggle");
            // Turning AR off also removes the help button.
            Assert.False(app.arDirector.IsArOn);
            Assert.DoesNotContain("ArHelp", ScreenText());
        }

        [Fact]
        public void DebugPanelChangesCohortMoneyLevelAndTestsSections()
        {
            var app = Launch();
            Press("DebugToggle");
            Press("Rich");
            // Rich sets currency to 100000, and NextLevel moves the player level from 0 to 1.
            Assert.Equal(100000, app.GetCurrencies());
            Press("NextLevel");
            Assert.Equal(1, app.GetPlayerLevel());
            Press("Cohorts");
            Press("Saga_Map");
            Assert.Equal("Saga_Map", DalmevanSauce.GetPlayerCohort());
            Assert.Contains("Map [button]", ScreenText());
            // Typing Bombs into SectionInput and searching lists Basic_Bombs, which pressing makes
            // the current section.
            Run("type SectionInput Bombs");
            Press("SearchSection");
            Press("Basic_Bombs");
            Assert.Equal("Basic_Bombs", app.coreGame.CurrentSection.name);
            Press("UnlockAll");
            Assert.True(app.IsSkinUnlocked(app.metaDef.canonSkins[1]));
            // ResetData puts the level back to 0 and clears the cohort.
            Press("ResetData");
            Assert.Equal(0, app.GetPlayerLevel());
            Assert.Null(DalmevanSauce.GetPlayerCohort());
        }

        [Fact]
        public void AndroidShellStartsUmengAndTheLifecycleReachesIt()
        {
            Launch();
            Assert.Contains("[Umeng] start appkey=5f2a9c1e0b3d channel=googleplay", Log.ToString());
            // Playing a banner ad goes through the Android bridge named in the log. Pause, resume
            // and quit must then appear in the log in that order.
            SdkManager.Instance.PlayBannerAd();
            Assert.Contains("com.game.ballthrow.AdBridge", Log.ToString());
            Run("pause");
            Run("resume");
            Run("quit");
            Assert.Matches(@"\[Umeng\] pause[\s\S]*\[Umeng\] resume[\s\S]*\[Umeng\] kill process", Log.ToString());
        }

        [Fact]
        public void SavesPersistAcrossLaunches()
        {
            var app = Launch();
            Press("Play");
            Assert.True(PlayLevel(app));
            Press("Continue");
            int best = app.GetBestScore();
            // The relaunch reads the save back: menu level 2, the best score and the 15 coins from
            // the cleared level.
            Launch();
            var screen = ScreenText();
            Assert.Contains("Level \"2\"", screen);
            Assert.Contains($"BestScore \"{best}\"", screen);
            Assert.Contains("Coins \"15\"", screen);
        }
    }
}
