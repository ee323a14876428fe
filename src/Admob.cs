/*
 * Keeps one ad object alive across scene loads. The first instance to wake registers itself,
 * survives scene changes and requests a top banner and an interstitial. Callers show or hide the
 * banner or ask for an interstitial, which falls back to the Unity Ads "video" placement when the
 * interstitial isn't loaded. A closed interstitial is destroyed and replaced by a fresh request.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class Admob : MonoBehaviour
{
    public BannerView bannerView;
    public InterstitialAd interstitial;

    public string bannerAdID = "YOUR_BANNER_AD_UNIT_ID";
    public string interstitialAdID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    private static Admob instance = null;

    public static Admob Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // A duplicate that arrives with a reloaded scene destroys its own object and returns
        // before requesting ads, so only the first instance loads them.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);

        //Admob ad calls
        RequestBanner();
        RequestInterstitial();

    }

    //Functions to show Ad
    public void ShowBannerAd()
    {
        bannerView.Show();
    }
    //Functions to hide Ad
    public void HideBannerAd()
    {
        bannerView.Hide();
    }

    //Falls back to the Unity Ad when the InterstitialAd is not loaded
    public void ShowInterstitialAd()
    {
        // Order of preference is a loaded interstitial, then a ready Unity video; if neither is
        // ready, the unloaded interstitial is discarded and re-requested, and nothing is shown on
        // that call.
        if (interstitial != null)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            else if (Advertisement.IsReady("video"))
            {
                Advertisement.Show("video");
            }
            else
            {
                interstitial.Destroy();
                RequestInterstitial();
            }

        }
        else if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    void RequestBanner()
    {
        bannerView = new BannerView(bannerAdID, AdSize.SmartBanner, AdPosition.Top);

        AdRequest request = new AdRequest.Builder().Build();

        bannerView.AdLoaded += BannerLoaded;
        bannerView.LoadAd(request);
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialAdID);
        AdRequest request = new AdRequest.Builder().Build();

        // Handlers are attached to each new InterstitialAd object, so every replacement carries
        // the close handler that requests the next one.
        interstitial.AdLoaded += InterstitialAdLoaded;
        interstitial.AdClosed += InterstitialAdClosed;
        interstitial.AdOpened += InterstitialAdOpen;
        interstitial.AdFailedToLoad += InterstitialAdLoadFailed;

        interstitial.LoadAd(request);
    }

    public void BannerLoaded(object sender, EventArgs args)
    {
        ShowHideBanner();
    }

    public void ShowHideBanner()
    {
    }

    public void InterstitialAdClosed(object sender, EventArgs args)
    {
        // The shown interstitial is released before RequestInterstitial overwrites the field with
        // a new object.
        interstitial.Destroy();
        RequestInterstitial();
        print("InterstitialAdClosed" + " event received.");
    }
    public void InterstitialAdLoaded(object sender, EventArgs args)
    {
        print("InterstitialAdLoad" + " event received.");
    }

    public void InterstitialAdOpen(object sender, EventArgs args)
    {
        print("InterstitialAdOpen" + " event received.");
    }
    public void InterstitialAdLoadFailed(object sender, AdFailedToLoadEventArgs args)
    {
        print("InterstitialAdLoadFailed" + " event received." + args.Message);
    }
}
