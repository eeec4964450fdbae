using UnityEngine;
using UnityEngine.Serialization;

public class SkinBase : ScriptableObject
{
    /// <summary>
    /// Free unless purchaseCost is above zero.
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
