/*
 * Skin asset holding its own list of ambiances; when forced, the controller picks each level's
 * ambiance from this list.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "CanonSkinDef", menuName = "ChambouleTout/New Ambiances Skin Def")]
public class AmbianceSkinDef : SkinBase
{
    [Space]

    public List<AmbianceDef> ambiancesList;

    /// <summary>
    /// Editor context action that forces this skin on the running controller.
    /// </summary>
    [ContextMenu("Try")]
    void Try()
    {
        AmbianceController.Instance.ForceAmbiancesSkin(this);
    }
}
