using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from a blank engine with its own save folder, and reads what the game printed.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly TextWriter stdout = Console.Out;
        protected readonly StringWriter Log = new StringWriter();
        protected readonly string Dir = Directory.CreateTempSubdirectory("game-test").FullName;

        protected GameTest()
        {
            Application.persistentDataPath = Dir;
            EngineHost.Reset();
            Social.Active = null;
            StoreStandIn.PayNextPurchase = false;
            Console.SetOut(Log);
        }

        /// <summary>Starts the app as the phone does: the loading screen, then (after waiting) the main scene.</summary>
        protected static AppController Launch(bool wait = true)
        {
            EngineHost.Reset();
            Screen.SetResolution(1080, 1920, false);
            GameScenes.Register();
            SceneManager.LoadScene("Loading");
            HostCommands.Frames(1);
            if (wait)
            {
                Run("wait 3.5");
            }
            return UnityEngine.Object.FindObjectOfType<AppController>();
        }

        /// <summary>Writes a save as an earlier session would have left it: the level reached and the player's cohort.</summary>
        protected static void Saved(int level, string cohort = null)
        {
            var saved = new GameObject("Save").AddComponent<SavedDataController>();
            saved.SavedData.inventory.SetCount(SavedDataTUType.LEVEL_IDX, level);
            saved.SaveData();
            if (cohort != null)
            {
                PlayerPrefs.SetString("DalmevanSauce_Cohort", cohort);
            }
        }

        /// <summary>Progress of the achievement of this id.</summary>
        protected static int Progress(AppController app, string id)
        {
            var ach = app.achievementsController;
            return ach.GetState(ach.GetAchievementDef(id), true).progress;
        }

        protected int Count(string text) => Log.ToString().Split(text).Length - 1;

        protected static string Run(string command) => HostCommands.Run(command);

        /// <summary>Presses a visible button (or flips a toggle), failing the test when it can't.</summary>
        protected static void Press(string name, string verb = "press")
        {
            var said = Run(verb + " " + name);
            Assert.True(said.StartsWith(verb == "press" ? "pressed" : "toggled"), said);
        }

        protected static string ScreenText() => Run("screen");

        protected static void Frames(int n) => HostCommands.Frames(n);

        /// <summary>The world objects the screen shows: kind (target, bomb, boss, pickup, ball, coin), name, position.</summary>
        protected static List<(string kind, string name, int x, int y)> Seen() => Regex.Matches(ScreenText(), @"^  (\w+) (\S+) at (-?\d+) (-?\d+)", RegexOptions.Multiline)
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value, int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value))).ToList();

        /// <summary>Taps the first shown object of one of these kinds; false when none is shown.</summary>
        protected static bool TapAt(params string[] kinds)
        {
            var t = Seen().FirstOrDefault(s => kinds.Contains(s.kind));
            if (t.name == null)
            {
                return false;
            }
            Run($"tap {t.x} {t.y}");
            return true;
        }

        /// <summary>Plays until the level is cleared, tapping the targets, bombs and bosses in view; false when the game ended otherwise.</summary>
        protected static bool PlayLevel(AppController app, int maxTaps = 40)
        {
            bool cleared = false;
            app.onLevelCleared.AddListener(() => cleared = true);
            for (int i = 0; i < maxTaps && !cleared && app.coreGame.CurrentState != CoreController.GameState.GAME_OVER; i++)
            {
                if (app.coreGame.CurrentState != CoreController.GameState.STARTED || !TapAt("boss", "target", "bomb"))
                {
                    Run("wait 0.5");
                }
            }
            Run("wait 1");
            return cleared;
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            EngineHost.Reset();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
