/*
 * Groups feature key strings as static readonly fields with no logic of their own. The string
 * values, not the field names, are what any caller gets, so editing a value changes the key that
 * callers use, while renaming a field changes only the code that refers to it.
 */
using UnityEngine;

public class ABFeatures
{
    public static readonly string FEAT_FIRE_MODE_BUTTON = "Fire_Mode_Button";
    public static readonly string FEAT_FIRE_MODE_NO_RESET = "Fire_Mode_No_Reset";
    public static readonly string FEAT_FIRE_HARDER = "Fire_Mode_Harder";

    public static readonly string FEAT_EXTRA_BALLS = "Extra_Balls";

    public static readonly string FEAT_LEVEL_DONE_TO_MAIN = "Level_Done_To_Main";

    public static readonly string FEAT_BONUS = "Bonus";
    public static readonly string FEAT_BONUS_TINF = "Bonus_Tinf";
    public static readonly string FEAT_BONUS_BINF = "Bonus_Binf";

    public static readonly string FEAT_FIRE_BALL_SLOW_CHANCE_100_BOSS = "FireballSlowChance_100_Boss";
    public static readonly string FEAT_MACHINE_GUN_CHANCE_100_BOSS = "MachineGunChance_100_Boss";

    public static readonly string FEAT_CANON_RIGHT = "Canon_Right";

    public static readonly string FEAT_CURRENCIES = "Currencies";
    public static readonly string FEAT_CURRENCIES_DOUBLE = "Currencies_Double";
    public static readonly string FEAT_SKINS_PURCHASE = "Skins_Purchase";

    public static readonly string FEAT_LESS_SKINS = "Less_Skins";

    public static readonly string FEAT_REPLAY_SAME_LEVELS = "Replay_Same_Levels";

    public static readonly string FEAT_SAGA_MAP = "Saga_Map";
    /// <summary>
    /// The field name ends in MAP_CHANGE but the value ends in Env_Change; code reading this field
    /// gets the value.
    /// </summary>
    public static readonly string FEAT_SAGA_MAP_COME_BACK_MAP_CHANGE = "Saga_Map_ComeBack_Env_Change";
    public static readonly string FEAT_SAGA_MAP_COME_BACK_ALWAYS = "Saga_Map_ComeBack_Always";

    public static readonly string FEAT_CHALLENGES_EVENTS = "Challenges_Events";
    public static readonly string FEAT_CHALLENGES_EVENTS_LATER = "Events_Later";

    public static readonly string FEAT_ONBOARDING = "Onboarding";

    public static readonly string FEAT_NEW_FIRST_LEVELS = "New_First_Levels";

    public static readonly string FEAT_IS_AT_LAUNCH = "Interstitial_At_Launch";

    public static readonly string FEAT_ADS_30_30_3 = "Ads_30_30_3";
}
