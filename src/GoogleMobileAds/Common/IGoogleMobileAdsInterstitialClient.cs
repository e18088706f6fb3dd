/*
 * Declares interstitial operations: create from a unit ID, load, check readiness, show and
 * destroy.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
    internal interface IGoogleMobileAdsInterstitialClient {

        void CreateInterstitialAd(string adUnitId);

        void LoadAd( AdRequest request );

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();

    }
}
