// Stand-in for the Google Mobile Ads plugin (AdSize, AdRequest and its Builder, BannerView,
// InterstitialAd): reaches no network and shows nothing. An interstitial's LoadAd loads at once
// (AdLoaded); each view records its unit id (a banner its size, position and request too) and whether
// it was asked to show; the views made are listed in order.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("Banner");
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

		readonly string name;

		AdSize(string name) { this.name = name; }

		public override string ToString() { return name; }
	}

	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public static readonly List<BannerView> made = new List<BannerView>();

		public string adUnitId;
		public AdSize adSize;
		public AdPosition position;
		public AdRequest request;
		public bool isShowing;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
			made.Add(this);
		}

		public void LoadAd(AdRequest request)
		{
			this.request = request;
		}

		public void Show() { isShowing = true; }
		public void Hide() { isShowing = false; }

		public override string ToString() { return adUnitId + " " + adSize + " " + position + (isShowing ? " shown" : " hidden"); }
	}

	public class InterstitialAd
	{
		public static readonly List<InterstitialAd> made = new List<InterstitialAd>();

		public event EventHandler<EventArgs> AdLoaded;

		public string adUnitId;
		public bool shown;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
			made.Add(this);
		}

		public void LoadAd(AdRequest request)
		{
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public void Show() { shown = true; }
		public void Destroy() { }

		public override string ToString() { return adUnitId + (shown ? " shown" : " loaded"); }
	}
}
