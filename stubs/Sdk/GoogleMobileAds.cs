// Stand-in for the Google Mobile Ads (AdMob) plugin: no ad is fetched or drawn; each call is only logged, such as
// "AdMob: banner shown" where the plugin would show the banner.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("Banner");

		private readonly string name;

		private AdSize(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		private readonly string adUnitId;
		private readonly AdSize size;
		private readonly AdPosition position;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.size = size;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob: banner requested " + adUnitId + " (" + size + ", " + position + ")");
		}

		public void Show()
		{
			Debug.Log("AdMob: banner shown");
		}

		public void Hide()
		{
			Debug.Log("AdMob: banner hidden");
		}
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		// The stand-in's ad is ready as soon as LoadAd has run.
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Debug.Log("AdMob: interstitial requested " + adUnitId);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// Showing consumes the loaded ad; a new LoadAd is needed before the next Show.
		public void Show()
		{
			if (!loaded)
			{
				Debug.Log("AdMob: interstitial not loaded, nothing shown");
				return;
			}
			loaded = false;
			Debug.Log("AdMob: interstitial shown");
		}
	}
}
