/*
 * Displays one skin in a selection grid. Setup binds the definition, thumbnails and click
 * callback. Refresh sets the animator flags, the unlock-progress gauge and the new badge from
 * AppController state, and returns whether the slot counts as an unlocked skin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinSlotBase : MonoBehaviour { }
/// <summary>
/// Skin slot. A null skinDef makes it the "random" slot, which is always shown as unlocked and is
/// never new.
/// </summary>
public abstract class UISkinSlot<SkinDefType> : UISkinSlotBase where SkinDefType : SkinBase
{
    [SerializeField] Image[] thumbnails;
    [SerializeField] Animator animator;
    [SerializeField] RectTransform gauge;
    [SerializeField] GameObject notif;

    [HideInInspector] public SkinDefType skinDef;

    protected abstract bool IsNew(AppController app);
    protected abstract bool IsCurrent(AppController app);

    public void Setup(AppController app, SkinDefType def, System.Action<SkinDefType> onClick)
    {
        this.skinDef = def;

        if(skinDef != null)
        {
            foreach (var thumb in thumbnails)
            {
                thumb.sprite = def.thumbnail;
            }
        }

        var button = GetComponent<Button>();
        if(button != null)
        {
            // The lambda reads skinDef at click time, so the callback gets whatever definition the
            // slot holds at that moment.
            button.onClick.AddListener(() =>
            {
                onClick(skinDef);
            });
        }
    }

    public bool Refresh(AppController app)
    {

        if (skinDef == null)
        {
            bool current = IsCurrent(app);

            animator.SetBool("Current", current);
            animator.SetBool("Unlocked", true);
            notif.SetActive(false);

            return false;
        }

        bool unlocked = app.IsSkinUnlocked(skinDef);
        animator.SetBool("Unlocked", unlocked);

        if (!unlocked)
        {
            int current, goal;
            app.GetSkinUnlockCompletionData(skinDef, out current, out goal);
            // Progress fills the gauge by raising its top anchor: 3 of 10 fills 0.3 of the height.
            float ratio = current * 1f / goal;
            gauge.anchorMax = new Vector2(1f, ratio);

            notif.SetActive(false);

            return false;
        }
        else
        {
            bool current = IsCurrent(app);
            animator.SetBool("Current", current);

            notif.SetActive(IsNew(app));

            // Only this branch returns true, and the panel uses that to count unlocked skins.
            return true;
        }
    }
}
