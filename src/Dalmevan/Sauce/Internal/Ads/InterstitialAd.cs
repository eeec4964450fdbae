/*
 * Base class for an interstitial ad tied to one mediation name and one ad unit. Subclasses
 * override Fetch, Show and event registration, and route network events into the protected
 * callbacks, which keep the loaded flag and raise the public actions. Fetch is handed to a backoff
 * object: AutoFetch starts it, a successful load resets it, and a failure or expiry starts it
 * again.
 */
using System;

namespace Dalmevan.Sauce.Internal.Ads
{
	public class InterstitialAd
	{
		protected string _adUnit;

		private const string TAG = "InterstitialAd";
		public Action OnComplete;
		public Action OnAdClicked;
		public Action OnAdLoaded;
		public Action OnAdFailed;

		private string _mediation;
		private bool _loaded;
		private bool _autofetch;
		/// <summary>
		/// When true, Complete does not start another fetch after the ad closes.
		/// </summary>
		private bool _fetchOnce;

		private ExponentialBackoff.ExpBackoff _backoff;

		public InterstitialAd(string mediation, string adUnit, bool autofetch, bool fetchOnce)
		{
			DebugLog("Creating an interstitial for ad unit " + adUnit);
			_fetchOnce = fetchOnce;
			_mediation = mediation;
			_adUnit = adUnit;
			_autofetch = autofetch;
			// Fetch is passed as a delegate, so the backoff runs the subclass override through
			// virtual dispatch.
			_backoff = ExponentialBackoff.CreateExpBackoff(Fetch, TAG);
		}

		protected virtual void Fetch()
		{
			DebugLog("Fetch");
			_loaded = false;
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
		}

		public virtual bool IsLoaded()
		{
			return _loaded;
		}

		protected void Complete()
		{
			_loaded = false;
			OnComplete?.Invoke();
			// OnComplete fires once per completion and is then cleared, so a caller must assign it
			// again before every Show.
			OnComplete = null;
			if (!_fetchOnce)
			{
				AutoFetch();
			}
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
			OnAdClicked = null;
			OnAdFailed = null;
			OnAdLoaded = null;
		}

		protected void OnAdLoadedCallback()
		{
			DebugLog("OnAdLoadedCallback");
			_backoff.Reset();
			_loaded = true;
			OnAdLoaded?.Invoke();
		}

		protected void OnAdClickedCallback()
		{
			DebugLog("OnAdClickedCallback");
			OnAdClicked?.Invoke();
		}

		protected void OnAdClosedCallback()
		{
			DebugLog("OnAdClosedCallback");
			Complete();
		}

		protected void OnAdExpiredCallback()
		{
			DebugLog("OnAdExpiredCallback");
			AutoFetch();
		}

		protected void OnAdFailedCallback()
		{
			DebugLog("OnAdFailedCallback");
			AutoFetch();
			// The retry starts before OnAdFailed listeners run.
			OnAdFailed?.Invoke();
		}

		protected void DebugLog(string message)
		{
			DalmevanLog.Log(TAG, "InterstitialAd - Mediation: " + _mediation + " - AdUnit: " + _adUnit + " - " + message);
		}
	}
}
