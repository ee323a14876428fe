// Stand-in for the native Google Mobile Ads SDK: one client for banners and interstitials. Its
// loads succeed with a blank ad unless a test's own call sets LoadsFail; showing, hiding and
// closing are logged, and a shown interstitial opens and is then closed by the viewer.
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    internal class AdsClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
    {
        internal static bool LoadsFail;

        readonly IAdListener listener;
        string kind, adUnitId;
        bool loaded;

        public AdsClient(IAdListener listener) => this.listener = listener;

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            kind = "Banner (" + adSize + ", " + position + ")";
            this.adUnitId = adUnitId;
        }

        public void CreateInterstitialAd(string adUnitId)
        {
            kind = "Interstitial";
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = !LoadsFail;
            if (loaded) listener.FireAdLoaded();
            else listener.FireAdFailedToLoad("No fill");
        }

        public bool IsLoaded() => loaded;

        public void ShowBannerView() => Debug.Log(kind + " ad " + adUnitId + " shown");

        public void HideBannerView() => Debug.Log(kind + " ad " + adUnitId + " hidden");

        public void DestroyBannerView() => loaded = false;

        public void ShowInterstitial()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log(kind + " ad " + adUnitId + " shown");
            listener.FireAdOpened();
            Debug.Log(kind + " ad " + adUnitId + " closed by the viewer");
            listener.FireAdClosed();
        }

        public void DestroyInterstitial() => loaded = false;
    }
}
