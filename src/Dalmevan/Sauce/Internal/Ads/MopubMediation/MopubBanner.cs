/*
 * Adapts BannerAd to MoPub for one ad unit. The constructor loads the plugins once and subscribes
 * to MoPubManager's static events. Each handler ignores events for other ad units and forwards the
 * rest to the base callbacks.
 */
namespace Dalmevan.Sauce.Internal.Ads.MopubMediation
{
	public class MopubBanner : BannerAd
	{
		public MopubBanner(string adUnit) : base("Mopub", adUnit)
		{
			MoPubWrapper.LoadBannerPluginsForAdUnits(adUnit);
			RegisterEvents();
		}

		public override void Show()
		{
			base.Show();
			// Every Show creates the banner at bottom centre before making it visible.
			MoPubAndroid.CreateBanner(_adUnit, MoPubBase.AdPosition.BottomCenter);
			MoPubAndroid.ShowBanner(_adUnit, true);
		}

		public override void Hide()
		{
			// The native hide and destroy calls run only while the base flag _isShowing is set,
			// and the flag is checked before the base call.
			if (_isShowing)
			{
				MoPubAndroid.ShowBanner(_adUnit, false);
			}

			base.Hide();
		}

		public override void Destroy()
		{
			if (_isShowing)
			{
				MoPubAndroid.DestroyBanner(_adUnit);
			}

			base.Destroy();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			MoPubManager.OnAdLoadedEvent += OnMoPubAdLoaded;
			MoPubManager.OnAdFailedEvent += OnMoPubAdFailed;
			MoPubManager.OnAdClickedEvent += OnMoPubAdClicked;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			// The events are static, so without unsubscribing the manager would keep this instance
			// reachable and keep calling it.
			MoPubManager.OnAdLoadedEvent -= OnMoPubAdLoaded;
			MoPubManager.OnAdFailedEvent -= OnMoPubAdFailed;
			MoPubManager.OnAdClickedEvent -= OnMoPubAdClicked;
		}

		private void OnMoPubAdFailed(string adUnit, string errorMsg)
		{
			if (adUnit != _adUnit) return;
			OnAdFailedCallback(errorMsg);
		}

		private void OnMoPubAdLoaded(string adUnit, float height)
		{
			if (adUnit != _adUnit) return;
			OnAdLoadedCallback(height);
		}

		private void OnMoPubAdClicked(string adUnit)
		{
			if (adUnit != _adUnit) return;
			OnAdClickedCallback();
		}
	}
}
