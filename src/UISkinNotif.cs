/*
 * Pops up a notification when the AppController reports a newly unlocked canon or ambiance skin,
 * showing its thumbnail and the matching title before firing the Show animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinNotif : MonoBehaviour
{
    [SerializeField] AppController app;
    [Space]
    [SerializeField] GameObject canonTitle;
    [SerializeField] GameObject ambianceTitle;
    [SerializeField] Image thumb;
    [SerializeField] Animator animator;

    private void Awake()
    {
        // These listeners are added in Awake, so the app reference must be assigned in the
        // inspector beforehand.
        app.onNewCanonSkinUnlocked.AddListener(onNewCanonUnlocked);
        app.onNewAmbianceSkinUnlocked.AddListener(onNewAmbianceUnlocked);
    }

    void onNewAmbianceUnlocked(AmbianceSkinDef skin)
    {
        thumb.sprite = skin.thumbnail;
        canonTitle.SetActive(false);
        ambianceTitle.SetActive(true);
        animator.SetTrigger("Show");
    }

    void onNewCanonUnlocked(CanonSkinDef skin)
    {
        thumb.sprite = skin.thumbnail;
        canonTitle.SetActive(true);
        ambianceTitle.SetActive(false);
        animator.SetTrigger("Show");
    }
}
