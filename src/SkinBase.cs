using UnityEngine;
using UnityEngine.Serialization;

public class SkinBase : ScriptableObject
{
    /// <summary>
    /// With no unlockAchievementId, free only when purchaseCost is 0; otherwise unlocked through
    /// that achievement.
    /// </summary>
    [Space]
    public string unlockAchievementId;
    public int purchaseCost = 0;

    [Space]
    public Sprite thumbnail;

    /// <summary>
    /// Assets saved with limitedToFeature or abCohortOnly still load into this field.
    /// </summary>
    [Space]
    [FormerlySerializedAs("limitedToFeature")]
    [FormerlySerializedAs("abCohortOnly")]
    public string featureOnly = null;
}
