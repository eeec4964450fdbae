using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    /// <summary>
    /// The SDK's log: every line starts with the SDK name and the tag of the part that writes it.
    /// </summary>
    public static class DalmevanLog
    {
        public static void Log(string tag, string message)
        {
            Debug.Log(Format(tag, message));
        }

        public static void LogW(string tag, string message)
        {
            Debug.LogWarning(Format(tag, message));
        }

        private static string Format(string tag, string message)
        {
            return "[DalmevanSauce] " + tag + ": " + message;
        }
    }
}
