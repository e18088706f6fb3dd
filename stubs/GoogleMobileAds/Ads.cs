// Stand-in for the mobile ad service: BannerView and InterstitialAd hand each call to a client that
// shows no ad and prints the call; a destroyed interstitial loads no more.
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest {
		public Dictionary<string, string> extras = new Dictionary<string, string>();

		public class Builder {
			AdRequest request = new AdRequest();
			public Builder AddExtra(string key, string value) { request.extras[key] = value; return this; }
			public AdRequest Build() { return request; }
		}
	}

	public class BannerView {
		IGoogleMobileAdsBannerClient client = new StandInAdClient();
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { client.CreateBannerView(adUnitId, adSize, position); }
		public void LoadAd(AdRequest request) { client.LoadAd(request); }
		public void Show() { client.ShowBannerView(); }
		public void Hide() { client.HideBannerView(); }
		public void Destroy() { client.DestroyBannerView(); }
	}

	public class InterstitialAd {
		IGoogleMobileAdsInterstitialClient client = new StandInAdClient();
		public InterstitialAd(string adUnitId) { client.CreateInterstitialAd(adUnitId); }
		public void LoadAd(AdRequest request) { client.LoadAd(request); }
		public bool IsLoaded() { return client.IsLoaded(); }
		public void Show() { client.ShowInterstitial(); }
		public void Destroy() { client.DestroyInterstitial(); }
	}
}

namespace GoogleMobileAds.Common {
	internal class StandInAdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient {
		string kind = "interstitial";
		bool loaded, destroyed;

		static void Print(string line) { UnityEngine.Engine.Print("Ad: " + line); }

		public void CreateBannerView(string adUnitId, Api.AdSize adSize, Api.AdPosition position) { kind = "banner"; Print("banner created " + adUnitId + " at " + position); }
		public void CreateInterstitialAd(string adUnitId) { Print("interstitial created " + adUnitId); }
		public void LoadAd(Api.AdRequest request) { if (destroyed) return; loaded = true; Print(kind + " loaded" + (request.extras.Count > 0 ? " with " + string.Join(", ", request.extras) : "")); }
		public bool IsLoaded() { return loaded; }
		public void ShowBannerView() { Print("banner shown"); }
		public void HideBannerView() { Print("banner hidden"); }
		public void DestroyBannerView() { Print("banner destroyed"); }
		public void ShowInterstitial() { Print("interstitial shown"); }
		public void DestroyInterstitial() { loaded = false; destroyed = true; Print("interstitial destroyed"); }
	}
}
