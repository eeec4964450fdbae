// Stand-in for Unity's Application, Debug and SceneManager: app facts the host sets, console logging, scene loading by name.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        static string dataPath;
        static readonly AssemblyName Entry = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName();

        /// <summary>This build is the Android one; the host or tests may change it.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string identifier { get; set; } = "com.example." + Entry.Name.ToLowerInvariant();
        public static string version { get; set; } = Entry.Version == null ? "1.0" : Entry.Version.ToString(3);
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>GAME_DATA_DIR, else a folder under the system temp dir; set by the host or tests. The folder is created.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    persistentDataPath = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "game-data") : env;
                }
                return dataPath;
            }
            set
            {
                Directory.CreateDirectory(value);
                dataPath = value;
            }
        }

    }

    /// <summary>Logs to the console: messages and warnings on standard output, errors on standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame: destroys every root not kept by DontDestroyOnLoad, then runs the scene's builder.</summary>
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
    }
}
