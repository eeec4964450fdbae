/*
 * Serializable root of the player's saved state: achievements, chosen and purchased skins,
 * inventory, daily streak, challenge event progress, tutorial flags and audio and vibration
 * settings.
 */
using System.Collections.Generic;
using TORVEVIK.UnityToolkit.Achievements;
using System;
using UnityEngine.Serialization;
using UnityEngine;

[Serializable]
public class SavedData
{
    [SerializeField]
    public AchievementsData achievements;
    [SerializeField]
    public string canonSkin;
    /// <summary>
    /// Even without SerializeField, a public field of a Serializable class is still saved by
    /// Unity's serializer.
    /// </summary>
    public List<string> purchasedSkins = new List<string>();
    [SerializeField]
    public string ambianceSkin;
    [SerializeField]
    public SavedDataInventory inventory = new SavedDataInventory();
    /// <summary>
    /// A new save starts at -1 rather than at a seed value.
    /// </summary>
    [SerializeField]
    public int lastLevelSeed = -1;

    [SerializeField]
    public ConsecutiveDaysOfPlayData consecutiveDays;

    [SerializeField]
    public ChallengeEventSavedData challengeEvent = new ChallengeEventSavedData();


    /// <summary>
    /// Tutorial flags start unseen in a new save.
    /// </summary>
    [SerializeField]
    public bool fireModeTutoSeen = false;

    [SerializeField]
    public bool machineGunTutoSeen = false;

    [SerializeField]
    public bool eventButtonTutoSeen = false;

    /// <summary>
    /// Vibration and audio both default to on.
    /// </summary>
    [SerializeField]
    public bool vibrationEnabled = true;

    [SerializeField]
    public bool audioEnabled = true;
}
