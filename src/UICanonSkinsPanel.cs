/*
 * Canon skins sub-panel that lists skins from AppController, equips the chosen one, shows a
 * notification while any is new and clears those flags when shown.
 */
using System.Collections.Generic;

public class UICanonSkinsPanel : UISkinsSubPanel<CanonSkinDef, UICanonSkinSlot>
{
    public override bool HasNotif(AppController app)
    {
        return app.HasNewCanonSkin();
    }

    public override void OnShow()
    {
        base.OnShow();

        app.ClearNewCanonSkins();
    }

    protected override List<CanonSkinDef> GetSkinList(AppController app)
    {
        return app.GetCanonsSkinsList();
    }
    protected override void OnSelectSkin(CanonSkinDef skin)
    {
        app.SetCanonSkin(skin);
    }
}
