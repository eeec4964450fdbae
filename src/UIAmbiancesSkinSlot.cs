/*
 * Ambiance skin slot that asks AppController whether its skin is equipped or still marked new.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAmbiancesSkinSlot : UISkinSlot<AmbianceSkinDef>
{
    protected override bool IsCurrent(AppController app)
    {
        return app.IsCurrentAmbianceSkin(skinDef);
    }

    protected override bool IsNew(AppController app)
    {
        return app.IsNew(skinDef);
    }
}
