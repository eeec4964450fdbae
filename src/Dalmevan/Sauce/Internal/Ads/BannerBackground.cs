/*
 * Shows a banner backdrop only while BannerAd reports a banner showing; the backdrop survives
 * scene loads and starts hidden.
 */
using UnityEngine;

namespace Dalmevan.Sauce.Internal.Ads
{
    public class BannerBackground : MonoBehaviour
    {
        private void Awake()
        {
            // Persists the parent when there is one, so the backdrop's container survives scene
            // loads too.
            DontDestroyOnLoad(transform.parent != null ? transform.parent.gameObject : gameObject);
        }

        private void Start()
        {
            BannerAd.OnBannerShowing += Show;
            BannerAd.OnBannerHiding += Hide;
            Hide();
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the static events from calling into a destroyed object.
            BannerAd.OnBannerShowing -= Show;
            BannerAd.OnBannerHiding -= Hide;
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
