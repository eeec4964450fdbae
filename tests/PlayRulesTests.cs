/*
 * Drives a launched game through UI presses, debug-panel commands and taps on named scene objects,
 * then checks the core controller's score events, ball counts, section order and on-screen text.
 * The tests read as if Saved(n) before Launch sets stored progress so that Play opens level n + 1.
 * TapAt returns false when nothing named is there to tap, so the loops wait and retry rather than
 * fail.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The rules of play that the jobs rest on: score, extra balls, and the order of sections in a level.</summary>
    public class PlayRulesTests : GameTest
    {
        /// <summary>
        /// With Saved(2) this is level three. Each regular pop pays the flat targetScore. The
        /// closing bonus pop pays remaining balls × extraBallScoreLevelMul × 3, so 4 balls left
        /// with a multiplier of 10 give 120.
        /// </summary>
        [Fact]
        public void TargetsScoreFlatAndLeftOverBallsScoreTimesTheLevel()
        {
            Saved(2);
            var app = Launch();
            Press("Play");
            Press("DebugToggle");
            // Searching for "Stack" and picking Basic_Stack fixes the section, so the count of
            // three targets below is known.
            Run("type SectionInput Stack");
            Press("SearchSection");
            Press("Basic_Stack");
            Press("Close");
            var pops = new List<(int score, bool bonus)>();
            int remaining = -1;
            app.coreGame.onScore.AddListener((s, t, b) =>
            {
                pops.Add((s, b));
                // Only regular pops update remaining, so the ball count read when the bonus fires
                // cannot overwrite the count left after the last target.
                remaining = b ? remaining : app.coreGame.RemainingBallCount;
            });
            Run("wait 1.5");
            // Each tap must hit a target, so a section with nothing left to tap fails here instead
            // of looping forever.
            while (app.coreGame.CurrentState == CoreController.GameState.STARTED)
            {
                Assert.True(TapAt("target"));
            }
            var def = app.coreGame.coreDef;
            Assert.Equal(3, pops.Count(p => !p.bonus && p.score == def.targetScore));
            Assert.True(remaining > 0);
            // The bonus pop must be the last score event of the run.
            Assert.Equal((remaining * def.extraBallScoreLevelMul * 3, true), pops.Last());
            // The total must match the events, so nothing scores outside onScore.
            Assert.Equal(pops.Sum(p => p.score), app.coreGame.Score);
        }

        /// <summary>
        /// Keeps only the slot prefix in on-screen order, so "BossSlot" becomes "Boss".
        /// </summary>
        static string Slots() => string.Join(" ", Regex.Matches(ScreenText(), @"(Section|Boss|Bonus)Slot").Select(m => m.Groups[1].Value));

        /// <summary>
        /// Level one shows two sections then a boss, level two one section, a boss and a bonus, and
        /// level three two sections again with a big boss at 5/5 life.
        /// </summary>
        [Fact]
        public void LevelsEndWithABossBeforeABonusEverySecondLevelAndABigBossEveryThird()
        {
            var app = Launch();
            Press("Play");
            Assert.Equal("Section Section Boss", Slots());
            Saved(1);
            Launch();
            Press("Play");
            Assert.Equal("Section Boss Bonus", Slots());
            Saved(2);
            app = Launch();
            Press("Play");
            Assert.Equal("Section Section Boss", Slots());
            Press("DebugToggle");
            // Infinite balls keep the run alive until section index 2 is reached; the loop gives
            // up after 60 tries.
            Press("InfiniteBalls", "toggle");
            Press("Close");
            for (int i = 0; i < 60 && app.coreGame.CurrentSectionIdx < 2; i++)
            {
                if (!TapAt("target", "bomb"))
                {
                    Run("wait 0.5");
                }
            }
            Run("wait 1.5");
            Assert.Contains("SectionStarted:BigBoss_Titan", Log.ToString());
            Assert.Contains("BossLife \"5/5\"", ScreenText());
        }

        /// <summary>
        /// Balls left after the first section carry over as extra balls. None is thrown during that
        /// section, and the first shot of the next section throws exactly one, drawn with the
        /// extra-ball material.
        /// </summary>
        [Fact]
        public void LeftOverBallsBecomeExtraBallsThrownBesideTheNextBalls()
        {
            var app = Launch();
            Press("Play");
            int extraThrown = 0;
            app.coreGame.onThrowExtraBall.AddListener(() => extraThrown++);
            Run("wait 1.5");
            for (int i = 0; i < 20 && app.coreGame.CurrentSectionIdx == 0; i++)
            {
                if (!TapAt("target", "bomb"))
                {
                    Run("wait 0.5");
                }
            }
            Assert.Equal(0, extraThrown);
            int extra = app.coreGame.ExtraBallCount;
            Assert.True(extra > 0);
            Run("wait 1.5");
            Assert.True(TapAt("bomb", "target"));
            Assert.Equal(1, extraThrown);
            Assert.Equal(extra - 1, app.coreGame.ExtraBallCount);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AmbianceBallMat>(),
                m => m.extra && m.GetComponent<UnityEngine.MeshRenderer>().sharedMaterial == AmbianceController.Instance.ExtraBallMat);
        }

        [Fact]
        public void SectionsDrawnAtRandomDoNotRepeatWithinALevel()
        {
            Saved(2);
            var app = Launch();
            // Set before Play. Each of the ten seeds then reseeds level index 2 and reads its
            // first three sections, which must all differ.
            app.coreGame.coreDef.defaultLevels[2].sectionCount = 4;
            Press("Play");
            for (int seed = 1; seed <= 10; seed++)
            {
                app.coreGame.SetCurrentLevelIdx(2, seed);
                app.coreGame.Warmup();
                var drawn = new List<string> { app.coreGame.CurrentSection.name };
                for (int i = 1; i < 3; i++)
                {
                    app.coreGame.StartNextSection();
                    drawn.Add(app.coreGame.CurrentSection.name);
                }
                Assert.Equal(3, drawn.Distinct().Count());
            }
        }

        [Fact]
        public void AutoFireStopsWhenTheBallsRunOutAndTheGameEnds()
        {
            var app = Launch();
            Press("Play");
            Run("wait 1.5");
            // Auto fire plus one tap should use every ball. After five seconds none may be left,
            // and the game must have ended rather than kept firing.
            app.coreGame.CurrentSection.autoFire = true;
            Run("tap 540 1850");
            Run("wait 5");
            Assert.Equal(0, app.coreGame.RemainingBallCount);
            Assert.Equal(CoreController.GameState.GAME_OVER, app.coreGame.CurrentState);
        }

        [Fact]
        public void ContinueAfterATimedSectionRanOutRestartsItsTimer()
        {
            var app = Launch();
            Press("Play");
            Press("DebugToggle");
            Run("type SectionInput Timed");
            Press("SearchSection");
            Press("Timed_Rush");
            Press("Close");
            Run("wait 1.5");
            Run("tap 540 1850");
            // Thirteen seconds lets the timed section run out and end the game.
            Run("wait 13");
            Assert.Equal(CoreController.GameState.GAME_OVER, app.coreGame.CurrentState);
            Press("Continue");
            Run("wait 1");
            Assert.Equal(CoreController.GameState.STARTED, app.coreGame.CurrentState);
            // The timer reads 12.0s a second after continuing, so it was restarted rather than
            // left at zero.
            Assert.Contains("SectionTimer \"12.0s\"", ScreenText());
        }
    }
}
