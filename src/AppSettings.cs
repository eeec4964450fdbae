/*
 * Holds the vibration and audio toggles in saved data. Each setter applies the value to
 * VibrationManager, or to both AudioManager channels, and then stores and saves it. AwakeInstance
 * pushes the stored values into those managers at startup, so they match before any setter runs.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;
using AudioManager = TORVEVIK.UnityToolkit.AudioManager;
using VibrationManager = TORVEVIK.UnityToolkit.Vibration.VibrationManager;

/// <summary>
/// Values are stored, interactible (not readonly so can be bound in editor), and easily visible in inspector
/// </summary>
public class AppSettings : UniqueInstance<AppSettings>
{
    [SerializeField]
    public SavedDataController savedDataController;
    [SerializeField]
    private AudioManager audioManager;
    
    public bool VibrationsEnabled
    {
        get { return savedDataController.SavedData.vibrationEnabled; }
        set
        {
            VibrationManager.Enabled = value;
            savedDataController.SavedData.vibrationEnabled = value;
            savedDataController.SaveData();
        }
    }

    public bool AudioEnabled
    {
        get { return savedDataController.SavedData.audioEnabled; }
        set
        {
            audioManager.SetSFXEnabled(value);
            // One flag drives both sound effects and music; there is no separate toggle for
            // either.
            audioManager.SetMusicEnabled(value);
            savedDataController.SavedData.audioEnabled = value;
            savedDataController.SaveData();
        }
    }

    protected override void AwakeInstance()
    {
        VibrationManager.Enabled = VibrationsEnabled;
        VibrationManager.LogEnabled = false;

        audioManager.SetSFXEnabled(AudioEnabled);
        audioManager.SetMusicEnabled(AudioEnabled);
    }
}
