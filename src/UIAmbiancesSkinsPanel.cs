/*
 * Ambiance skins sub-panel that lists skins from the meta definition, equips the chosen one and
 * shows a notification while any is new.
 */
using System.Collections.Generic;

public class UIAmbiancesSkinsPanel : UISkinsSubPanel<AmbianceSkinDef, UIAmbiancesSkinSlot>
{
    public override bool HasNotif(AppController app)
    {
        return app.HasNewAmbianceSkin();
    }

    public override void OnShow()
    {
        base.OnShow();

        // Opening the panel clears the new-skin flags after the base show step.
        app.ClearNewAmbiancesSkins();
    }

    protected override List<AmbianceSkinDef> GetSkinList(AppController app)
    {
        return app.metaDef.ambiancesSkins;
    }
    protected override void OnSelectSkin(AmbianceSkinDef skin)
    {
        app.SetAmbianceSkin(skin);
    }
}
