/*
 * Generic skin grid panel. Setup builds one slot per available skin from GetSkinList, optionally
 * led by a random slot and followed by empty spacers, and rebuilds them when the cohort changes.
 * Refresh redraws all slots, the tab badge and a localized unlocked-over-total count. A click
 * either selects an unlocked skin or opens the locked-skin popup. UISkinsSubPanelBase is the
 * non-generic type that UISkinsSelection drives.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Localization;
using TORVEVIK.UnityToolkit.Pooling;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class UISkinsSubPanel<SkinDefType, SlotType> : UISkinsSubPanelBase where SkinDefType : SkinBase where SlotType : UISkinSlot<SkinDefType>
{
    [SerializeField] SlotType slotPrefab;
    [SerializeField] Transform cont;
    [SerializeField] UILockedSkin lockedSkinPopup;
    [SerializeField] GameObject buttonNotif;
    [SerializeField] Animator buttonAnim;
    [SerializeField] TextWrapper countText;
    [SerializeField] string countLocKey;
    [SerializeField] bool addRandomSlot;
    [SerializeField] int addEmptySlots;

    protected AppController app;
    protected List<SlotType> slots;

    public override void Setup(AppController app)
    {
        this.app = app;

        InitSlots();

        app.onCohortChanged.AddListener(InitSlots);
        // The lambda captures the app argument, so each skin change refreshes every slot.
        app.onSkinChanged.AddListener(() => Refresh(app));
    }

    void InitSlots()
    {
        // Old slots are destroyed before the list is replaced, so a cohort change starts from an
        // empty container.
        foreach (Transform child in cont) Destroy(child.gameObject);

        var skinDefList = GetSkinList(app);

        slots = new List<SlotType>();

        if(addRandomSlot)
        {
            CreateSlot(null);
        }

        foreach (var skinDef in skinDefList)
        {
            if (app.IsSkinAvailable(skinDef))
            {
                CreateSlot(skinDef);
            }
        }

        for (int i = 0; i < addEmptySlots; i++)
        {
            // Spacers are bare RectTransforms that fill layout cells after the last slot.
            var spacer = new GameObject();
            spacer.AddComponent<RectTransform>();
            spacer.transform.SetParent(cont);
        }
    }

    void CreateSlot(SkinDefType skinDef)
    {
        SlotType slot = PoolsManager.InstantiatePrefab(slotPrefab, cont);

        slot.gameObject.SetActive(true);
        slot.Setup(app, skinDef, OnSlotClick);

        slots.Add(slot);
    }

    public override void Refresh(AppController app)
    {
        int unlockedCount = 0;
        int totalCount = 0;

        foreach (var slot in slots)
        {
            // Counts unlocked slots against all slots for the localized text; the random slot is
            // shown as unlocked but not counted.
            if (slot.Refresh(app)) unlockedCount++;

            // Every slot counts toward the total, including the random one. A random slot plus 8
            // skins, 3 of them unlocked, gives the format 3 and 9.
            totalCount++;
        }

        buttonNotif.SetActive(HasNotif(app));

        // A failed lookup or a bad localized format string is logged, and the previous count text
        // stays.
        try
        {
            countText.text = string.Format(UniqueInstance<LocalizationManager>.Instance.Localize(countLocKey), unlockedCount, totalCount);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public override void OnShow()
    {
        buttonAnim.SetBool("On", true);
    }

    public override void OnHide()
    {
        // The badge is re-evaluated on hide, so it matches the state at the moment the panel
        // closes.
        buttonNotif.SetActive(HasNotif(app));
        buttonAnim.SetBool("On", false);
    }

    protected abstract List<SkinDefType> GetSkinList(AppController app);

    protected void OnSlotClick(SkinDefType skin)
    {
        if (app.IsSkinUnlocked(skin))
        {
            OnSelectSkin(skin);
        }
        else
        {
            lockedSkinPopup.ShowSkin(skin);
        }
    }
    protected abstract void OnSelectSkin(SkinDefType skin);
}

public abstract class UISkinsSubPanelBase : MonoBehaviour
{
    public abstract void Setup(AppController app);
    public abstract void Refresh(AppController app);
    public abstract void OnShow();
    public abstract void OnHide();
    public abstract bool HasNotif(AppController app);
}
