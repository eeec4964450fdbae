// Host (stands in for Unity's player and the Android shell): starts the game and runs it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Stands in for Unity's player on an Android phone: sets the save folder and the screen, loads
    /// the first scene, sends what the Android shell sends, then runs frames and the player's
    /// commands read from standard input, one a line.
    /// Save folder: option --data DIR, else variable GAME_DATA_DIR, else ~/.ballgame.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    dir = args[i + 1];
                }
            }
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame");
            }
            Application.persistentDataPath = Path.GetFullPath(dir);
            Screen.SetResolution(1080, 1920, false);
            GameScenes.Register();
            SceneManager.LoadScene("Loading");
            HostCommands.Frames(1);
            Console.WriteLine("Game started (saves in " + Application.persistentDataPath + "). " + HostCommands.Help);
            string line;
            while (!HostCommands.QuitSent && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                }
                var output = HostCommands.Run(line);
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            if (!HostCommands.QuitSent)
            {
                HostCommands.Run("quit");
            }
        }
    }
}
