// Stand-in for the studio toolkit's VibrationManager: there is no vibrator here, so a vibration is printed.
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Vibration
{
    public static class VibrationManager
    {
        public enum VibrationType
        {
            VIBRATION_SELECTION,
            VIBRATION_GP_OBJECTIVE_COMPLETE,
            WinFail,
        }

        public static bool Enabled { get; set; } = true;

        /// <summary>
        /// Logs every request, vibrated or not.
        /// </summary>
        public static bool LogEnabled { get; set; }

        public static void Vibrate(VibrationType type)
        {
            if (LogEnabled)
            {
                Debug.Log("Vibrate " + type + (Enabled ? "" : " (disabled)"));
            }
            if (Enabled)
            {
                System.Console.WriteLine("[vibration] " + type);
            }
        }
    }
}
