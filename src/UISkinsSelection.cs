/*
 * A skin selection menu that holds several sub-panels and shows one at a time, reopening the
 * last-used panel on each Show.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;

public class UISkinsSelection : UIMenu
{
    [SerializeField] GameObject ambianceSkinsButton;

    UISkinsSubPanelBase[] allPanels;
    UISkinsSubPanelBase lastPanel;

    [ContextMenu("Awake")]
    void Awake()
    {
        // Collects only active child panels and needs at least one, because the first becomes the
        // default.
        allPanels = GetComponentsInChildren<UISkinsSubPanelBase>();

        foreach (var panel in allPanels) panel.Setup(appController);

        lastPanel = allPanels[0];
    }

    public override void Show()
    {
        base.Show();

        ambianceSkinsButton.gameObject.SetActive(!UniqueInstance<ABFeaturesController>.Instance.IsFeatureActive(ABFeatures.FEAT_SAGA_MAP));
        OpenPanel(lastPanel);
        DalmevanSauce.HideCrossPromo();
    }

    public void OpenPanel(UISkinsSubPanelBase panel)
    {
        foreach (var p in allPanels)
        {
            p.gameObject.SetActive(false);
            // The panel being opened keeps its state, while every other panel gets OnHide even if
            // it was already hidden.
            if (p != panel) p.OnHide();
        }

        panel.gameObject.SetActive(true);
        panel.Refresh(appController);
        panel.OnShow();
        lastPanel = panel;
    }
}
