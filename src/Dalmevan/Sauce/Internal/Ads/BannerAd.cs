/*
 * Keeps one banner's showing state and announces its changes through two static events. Show and
 * Hide set the flag and raise the matching event, while Destroy unregisters first and raises the
 * hiding event only when the flag is still set. The register, unregister and load callbacks here
 * only log, so a subclass that overrides them carries the network wiring.
 */
using System;

namespace Dalmevan.Sauce.Internal.Ads
{
    /// <summary>
    /// Base for a banner. Subclasses drive the network's banner and route its events to the
    /// protected callbacks. OnBannerShowing and OnBannerHiding tell every banner background.
    /// </summary>
    public class BannerAd
    {
        private const string TAG = "BannerAd";

        /// <summary>
        /// Being static, a handler added here hears every banner instance and stays attached until
        /// it removes itself.
        /// </summary>
        public static event Action OnBannerShowing;
        public static event Action OnBannerHiding;

        protected string _adUnit;
        /// <summary>
        /// Destroy reads this flag, so destroying a banner that is already hidden does not announce
        /// a second hide.
        /// </summary>
        protected bool _isShowing;

        private string _mediation;

        public BannerAd(string mediation, string adUnit)
        {
            _mediation = mediation;
            _adUnit = adUnit;
            DebugLog("Creating a banner for ad unit " + adUnit);
        }

        public virtual void Show()
        {
            DebugLog("Show");
            _isShowing = true;
            OnBannerShowing?.Invoke();
        }

        public virtual void Hide()
        {
            DebugLog("Hide");
            _isShowing = false;
            OnBannerHiding?.Invoke();
        }

        public virtual void Destroy()
        {
            DebugLog("Destroy");
            UnregisterEvents();
            if (_isShowing)
            {
                _isShowing = false;
                OnBannerHiding?.Invoke();
            }
        }

        protected virtual void RegisterEvents()
        {
            DebugLog("RegisterEvents");
        }

        protected virtual void UnregisterEvents()
        {
            DebugLog("UnregisterEvents");
        }

        /// <summary>
        /// A load only logs: listeners hear of the banner through Show, not when it loads.
        /// </summary>
        protected void OnAdLoadedCallback(float height)
        {
            DebugLog("OnAdLoadedCallback, height: " + height);
        }

        /// <summary>
        /// No banner shows after a failed load, so its background is hidden.
        /// </summary>
        protected void OnAdFailedCallback(string errorMsg)
        {
            DebugLog("OnAdFailedCallback, error: " + errorMsg);
            OnBannerHiding?.Invoke();
        }

        protected void OnAdClickedCallback()
        {
            DebugLog("OnAdClickedCallback");
        }

        private void DebugLog(string message)
        {
            DalmevanLog.Log(TAG, "BannerAd - Mediation: " + _mediation + " - AdUnit: " + _adUnit + " - " + message);
        }
    }
}
