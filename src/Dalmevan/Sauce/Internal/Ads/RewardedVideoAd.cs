/*
 * Base class for a rewarded video ad of one mediation and ad unit. It uses the same
 * fetch-and-backoff cycle as the interstitial, plus an IsFetching flag that subclasses can read.
 * OnComplete gets true only from the reward callback, while closing or failing to play reports
 * false. Every completion restarts auto-fetch, and there is no fetch-once option.
 */
using System;

namespace Dalmevan.Sauce.Internal.Ads
{
	public class RewardedVideoAd
	{
		protected string _adUnit;

		private const string TAG = "RewardedVideoAd";

		public Action<bool> OnComplete;
		public Action OnAdLoaded;
		public Action OnAdFailed;

		private string _mediation;
		private bool _loaded;
		private bool _autofetch;

		/// <summary>
		/// Fetch sets this flag, and a load or a failure clears it. An expiry leaves it unchanged.
		/// </summary>
		protected bool IsFetching;

		private ExponentialBackoff.ExpBackoff _backoff;

		public RewardedVideoAd(string mediation, string adUnit, bool autofetch)
		{
			DebugLog("Creating an rewarded video for ad unit " + adUnit);
			_mediation = mediation;
			_adUnit = adUnit;
			_autofetch = autofetch;
			_backoff = ExponentialBackoff.CreateExpBackoff(Fetch, TAG);
		}

		protected virtual void Fetch()
		{
			DebugLog("Fetch");
			_loaded = false;
			IsFetching = true;
		}

		protected void AutoFetch()
		{
			if (_autofetch)
			{
				_backoff.Start();
			}
			else
			{
				DebugLog("AUTOFETCH IS DISABLED. IF THIS IS FOR TEST PURPOSES, IGNORE THIS MESSAGE");
			}
		}

		public virtual void Show()
		{
			DebugLog("Show");
			// Show clears _loaded immediately, so IsLoaded returns false while the video plays.
			_loaded = false;
		}

		protected void Complete(bool complete)
		{
			_loaded = false;
			OnComplete?.Invoke(complete);
			// If the reward and then the close both arrive, Complete(true) invokes OnComplete and
			// clears it. Complete(false) then invokes nothing but still calls AutoFetch a second
			// time.
			OnComplete = null;
			AutoFetch();
		}

		public virtual bool IsLoaded()
		{
			return _loaded;
		}

		public void Destroy()
		{
			DebugLog("Destroy");
			UnregisterEvents();
		}

		protected virtual void RegisterEvents()
		{
			DebugLog("RegisterEvents");
		}

		protected virtual void UnregisterEvents()
		{
			DebugLog("UnregisterEvents");
			OnComplete = null;
			OnAdLoaded = null;
			OnAdFailed = null;
		}

		protected void OnAdLoadedCallback()
		{
			DebugLog("OnAdLoadedCallback");
			_loaded = true;
			_backoff.Reset();
			IsFetching = false;
			OnAdLoaded?.Invoke();
		}

		protected void OnAdFailedCallback(string errorMsg)
		{
			DebugLog("OnAdFailedCallback, error: " + errorMsg);
			IsFetching = false;
			// The retry starts before OnAdFailed listeners run.
			AutoFetch();
			OnAdFailed?.Invoke();
		}

		protected void OnAdFailedToPlayCallback(string errorMsg)
		{
			DebugLog("OnAdFailedToPlayCallback, error: " + errorMsg);
			Complete(false);
		}

		protected void OnAdExpiredCallback()
		{
			DebugLog("OnAdExpiredCallback");
			AutoFetch();
		}

		protected void OnAdClosedCallback()
		{
			DebugLog("OnAdClosedCallback");
			Complete(false);
		}

		protected void OnAdReceivedRewardCallback()
		{
			DebugLog("OnAdReceivedRewardCallback");
			Complete(true);
		}

		protected void DebugLog(string message)
		{
			DalmevanLog.Log(TAG, "RewardedVideoAd - Mediation: " + _mediation + " - AdUnit: " + _adUnit + " - " + message);
		}
	}
}
