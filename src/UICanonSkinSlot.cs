/*
 * Canon skin slot that asks AppController whether its skin is equipped or still marked new.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanonSkinSlot : UISkinSlot<CanonSkinDef>
{
    protected override bool IsCurrent(AppController app)
    {
        return app.IsCurrentCanonSkin(skinDef);
    }

    protected override bool IsNew(AppController app)
    {
        return app.IsNew(skinDef);
    }
}
