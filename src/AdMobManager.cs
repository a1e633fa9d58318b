using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob interstitial and banner. The interstitial is loaded ahead (RealPlay does it at the start of
/// each round) and shown after the round; its events are re-raised for MyAd.AdmobAdapter.
/// </summary>
public class AdMobManager : Singleton<AdMobManager>
{
    private string appId = "YOUR_ADMOB_APP_ID";
    private string interstitialId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    private string bannerId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

    private InterstitialAd interstitial;
    private BannerView bannerView;

    public event EventHandler<EventArgs> OnAdLoaded = delegate { };
    public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };
    public event EventHandler<EventArgs> OnAdOpening = delegate { };
    public event EventHandler<EventArgs> OnAdClosed = delegate { };
    public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };

    void Awake()
    {
        MobileAds.Initialize(appId);
    }

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    /// <summary>
    /// Does nothing while an interstitial is loaded; otherwise replaces the old one.
    /// </summary>
    public void LoadInterstitial()
    {
        if (IsLoadInterstitial())
        {
            return;
        }
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdLoaded += (sender, e) =>
        {
            OnAdLoaded.Invoke(this, e);
        };
        interstitial.OnAdFailedToLoad += (sender, e) =>
        {
            OnAdFailedToLoad.Invoke(this, e);
        };
        interstitial.OnAdOpening += (sender, e) =>
        {
            OnAdOpening.Invoke(this, e);
        };
        interstitial.OnAdClosed += (sender, e) =>
        {
            OnAdClosed.Invoke(this, e);
        };
        interstitial.OnAdLeavingApplication += (sender, e) =>
        {
            OnAdLeavingApplication.Invoke(this, e);
        };
        interstitial.LoadAd(CreateAdRequest());
    }

    public bool IsLoadInterstitial()
    {
        return interstitial != null && interstitial.IsLoaded();
    }

    /// <summary>
    /// Shows the interstitial when one is loaded.
    /// </summary>
    public void ShowInterstitial()
    {
        if (IsLoadInterstitial())
        {
            interstitial.Show();
        }
    }

    public void ShowBanner()
    {
        if (bannerView == null)
        {
            bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(CreateAdRequest());
        }
        bannerView.Show();
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
}
