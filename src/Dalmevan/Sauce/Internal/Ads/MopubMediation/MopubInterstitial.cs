/*
 * MoPub-backed interstitial for one ad unit. The constructor loads the plugins, subscribes to
 * MoPubManager's static interstitial events and starts auto-fetching, and Fetch requests a new ad.
 * Each handler drops events for other ad units and forwards the rest to a base callback. Show also
 * schedules ShowTimeout, which completes the ad if no shown event has arrived by then.
 */
namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
	public class MopubInterstitial : InterstitialAd
	{
		private bool _shown;

		public MopubInterstitial(string adUnit, bool autofetch, bool fetchOnce = false) : base("Mopub", adUnit, autofetch,
			fetchOnce)
		{
			MoPubWrapper.LoadInterstitialPluginsForAdUnits(adUnit);
			RegisterEvents();
			AutoFetch();
		}

		protected override void Fetch()
		{
			base.Fetch();
			// The two extra request arguments are passed as empty strings.
			MoPubAndroid.RequestInterstitialAd(_adUnit, "", "");
		}

		public override void Show()
		{
			_shown = false;
			base.Show();
			MoPubAndroid.ShowInterstitialAd(_adUnit);
			// If the shown event has not set _shown when ShowTimeout runs, Complete is forced so
			// OnComplete callers are not left waiting. If the ad does appear and is dismissed
			// later, OnAdClosedCallback runs Complete again, with OnComplete already cleared.
			DalmevanSauceBehaviour.InvokeAfter(ShowTimeout, 5);
		}

		private void ShowTimeout()
		{
			DebugLog("Interstitial show timeout: " + (!_shown));
			if (!_shown)
			{
				DebugLog("Interstitial forced to complete after timeout");
				Complete();
			}
		}

		/// <summary>
		/// This override does not call base.RegisterEvents, so the base log line is skipped.
		/// </summary>
		protected override void RegisterEvents()
		{
			MoPubManager.OnInterstitialShownEvent += OnMoPubShownEvent;
			MoPubManager.OnInterstitialLoadedEvent += OnMoPubLoadedEvent;
			MoPubManager.OnInterstitialClickedEvent += OnMoPubClickedEvent;
			MoPubManager.OnInterstitialDismissedEvent += OnMoPubClosedEvent;
			MoPubManager.OnInterstitialExpiredEvent += OnMoPubExpiredEvent;
			MoPubManager.OnInterstitialFailedEvent += OnMoPubFailedEvent;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			MoPubManager.OnInterstitialShownEvent -= OnMoPubShownEvent;
			MoPubManager.OnInterstitialLoadedEvent -= OnMoPubLoadedEvent;
			MoPubManager.OnInterstitialClickedEvent -= OnMoPubClickedEvent;
			MoPubManager.OnInterstitialDismissedEvent -= OnMoPubClosedEvent;
			MoPubManager.OnInterstitialExpiredEvent -= OnMoPubExpiredEvent;
			MoPubManager.OnInterstitialFailedEvent -= OnMoPubFailedEvent;
		}
		
		private void OnMoPubShownEvent(string adUnit)
		{
			if (adUnit != _adUnit) return;
			_shown = true;
			DebugLog("OnMoPubShownEvent");
		}

		private void OnMoPubLoadedEvent(string adUnit)
		{
			if (adUnit != _adUnit) return;
			OnAdLoadedCallback();
		}

		private void OnMoPubClickedEvent(string adUnit)
		{
			if (adUnit != _adUnit) return;
			OnAdClickedCallback();
		}

		private void OnMoPubClosedEvent(string adUnit)
		{
			if (adUnit != _adUnit) return;
			OnAdClosedCallback();
		}

		private void OnMoPubExpiredEvent(string adUnit)
		{
			if (adUnit != _adUnit) return;
			OnAdExpiredCallback();
		}

		private void OnMoPubFailedEvent(string adUnit, string errorMsg)
		{
			if (adUnit != _adUnit) return;
			// errorMsg is dropped because the base failure callback takes no message.
			OnAdFailedCallback();
		}
	}
}
