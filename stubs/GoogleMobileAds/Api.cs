// Stand-in for the Google Mobile Ads plugin's API classes. They work through the project's own
// IGoogleMobileAdsBannerClient / IGoogleMobileAdsInterstitialClient, and hear back through
// IAdListener, whose calls they raise as their events.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        readonly string name;

        AdSize(string name) => this.name = name;

        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        public override string ToString() => name;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView : IAdListener
    {
        readonly IGoogleMobileAdsBannerClient client;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            client = new AdsClient(this);
            client.CreateBannerView(adUnitId, adSize, position);
        }

        public event EventHandler<EventArgs> AdLoaded;

        public void LoadAd(AdRequest request) => client.LoadAd(request);

        public void Show() => client.ShowBannerView();

        public void Hide() => client.HideBannerView();

        void IAdListener.FireAdLoaded() => AdLoaded?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// A failed banner load is dropped here and raises no event, unlike the plugin's
        /// BannerView, which reports load failures through an event.
        /// </summary>
        void IAdListener.FireAdFailedToLoad(string message) { }
        void IAdListener.FireAdOpened() { }
        void IAdListener.FireAdClosing() { }
        void IAdListener.FireAdClosed() { }
        void IAdListener.FireAdLeftApplication() { }
    }

    public class InterstitialAd : IAdListener
    {
        readonly IGoogleMobileAdsInterstitialClient client;

        public InterstitialAd(string adUnitId)
        {
            client = new AdsClient(this);
            client.CreateInterstitialAd(adUnitId);
        }

        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public void LoadAd(AdRequest request) => client.LoadAd(request);

        public bool IsLoaded() => client.IsLoaded();

        public void Show() => client.ShowInterstitial();

        public void Destroy() => client.DestroyInterstitial();

        void IAdListener.FireAdLoaded() => AdLoaded?.Invoke(this, EventArgs.Empty);
        void IAdListener.FireAdFailedToLoad(string message) => AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message });
        void IAdListener.FireAdOpened() => AdOpened?.Invoke(this, EventArgs.Empty);
        void IAdListener.FireAdClosing() { }
        void IAdListener.FireAdClosed() => AdClosed?.Invoke(this, EventArgs.Empty);
        void IAdListener.FireAdLeftApplication() { }
    }
}
