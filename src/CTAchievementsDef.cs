/*
 * Binds the toolkit's generic achievement definition types to CTAchievementType as concrete
 * classes, so the set can be created as an asset from the menu.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.Achievements;

[System.Serializable]
public class CTAchievementDef : AchievementDef<CTAchievementType>
{
}

[CreateAssetMenu(fileName = "Achievements", menuName = "ChambouleTout/New Achievements Def")]
public class CTAchievementsDef : AchievementsDef<CTAchievementDef, CTAchievementType>
{
}
