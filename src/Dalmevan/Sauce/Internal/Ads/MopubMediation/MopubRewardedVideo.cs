/*
 * Adapts MoPub's static rewarded-video plugin to the RewardedVideoAd base class for a single ad
 * unit. The constructor loads the plugin for that unit, subscribes handlers to the static
 * MoPubManager events and only then calls AutoFetch, so the handlers are in place before any
 * request can report back. Because those events are shared by all ad units, each handler first
 * compares the reported unit with _adUnit and ignores the others. Load, failure, failed-to-play,
 * expiry, reward and close are forwarded to base-class callbacks.
 */
namespace Dalmevan.Sauce.Internal.Ads.MopubMediation {
    public class MopubRewardedVideo : RewardedVideoAd {
        public MopubRewardedVideo(string adUnit, bool autofetch) : base("Mopub", adUnit, autofetch) {
            MoPubWrapper.LoadRewardedVideoPluginsForAdUnits(adUnit);
            RegisterEvents ();
            AutoFetch ();
        }

        protected override void Fetch () {
            // Skips the request while one is already in flight or a video is ready, so repeated
            // calls do not send duplicate requests; base.Fetch runs before the native request is
            // made.
            if (!IsFetching && !IsLoaded()) {
                base.Fetch();
                MoPubAndroid.RequestRewardedVideo(_adUnit, null, null, null, 99999, 99999, null);
            }
        }

        public override void Show () {
            base.Show();
            MoPubAndroid.ShowRewardedVideo (_adUnit, null);
        }

        /// <summary>
        /// Readiness is asked of the plugin on every call rather than cached in this class.
        /// </summary>
        public override bool IsLoaded () {
            return MoPubAndroid.HasRewardedVideo(_adUnit);
        }

        protected override void RegisterEvents () {
            base.RegisterEvents ();

            MoPubManager.OnRewardedVideoLoadedEvent += OnMoPubLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent += OnMoPubFailedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += OnMoPubFailedToPlayEvent;
            MoPubManager.OnRewardedVideoExpiredEvent += OnMoPubExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent += OnMoPubShownEvent;
            MoPubManager.OnRewardedVideoClickedEvent += OnMoPubClickedEvent;
            MoPubManager.OnRewardedVideoClosedEvent += OnMoPubClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnMoPubLeavingApplicationEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += OnMoPubReceivedRewardEvent;
        }


        /// <summary>
        /// Removes exactly the handlers added in RegisterEvents. The events are static, so while
        /// handlers stay attached, MoPubManager keeps this instance reachable and it keeps
        /// receiving events.
        /// </summary>
        protected override void UnregisterEvents () {
            base.UnregisterEvents ();

            MoPubManager.OnRewardedVideoLoadedEvent -= OnMoPubLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent -= OnMoPubFailedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnMoPubFailedToPlayEvent;
            MoPubManager.OnRewardedVideoExpiredEvent -= OnMoPubExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent -= OnMoPubShownEvent;
            MoPubManager.OnRewardedVideoClickedEvent -= OnMoPubClickedEvent;
            MoPubManager.OnRewardedVideoClosedEvent -= OnMoPubClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnMoPubLeavingApplicationEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnMoPubReceivedRewardEvent;
        }

        private void OnMoPubLoadedEvent(string adUnit) {
            if(adUnit == _adUnit) {
                OnAdLoadedCallback();
            }
        }

        private void OnMoPubFailedEvent(string adUnit, string errorMsg) {
            if(adUnit == _adUnit) {
                OnAdFailedCallback(errorMsg);
            }
        }

        private void OnMoPubFailedToPlayEvent(string adUnit, string errorMsg) {
            if(adUnit == _adUnit) {
                OnAdFailedToPlayCallback(errorMsg);
            }
        }

        private void OnMoPubExpiredEvent(string adUnit) {
            if(adUnit == _adUnit) {
                OnAdExpiredCallback();
            }
        }
        
        /// <summary>
        /// The reward name and amount are dropped here, because the base callback takes no
        /// arguments.
        /// </summary>
        private void OnMoPubReceivedRewardEvent(string adunit, string reward, float amount) {
            if(adunit == _adUnit) {
                OnAdReceivedRewardCallback();
            }
        }
        
        private void OnMoPubClosedEvent(string adUnit) {
            if(adUnit == _adUnit) {
                OnAdClosedCallback();
            }
        }
        
        /// <summary>
        /// Shown, clicked and leaving-application events only write a debug log and change no ad
        /// state.
        /// </summary>
        private void OnMoPubShownEvent(string adUnit) {
            if(adUnit == _adUnit) {
                DebugLog("OnMoPubShownEvent");
            }
        }
        
        private void OnMoPubClickedEvent(string adUnit) {
            if(adUnit == _adUnit) {
                DebugLog("OnMoPubClickedEvent");
            }
        }
        
        private void OnMoPubLeavingApplicationEvent(string adUnit) {
            if(adUnit == _adUnit) {
                DebugLog("OnMoPubLeavingApplicationEvent");
            }
        }
    }
}
