using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob interstitial and banner. The interstitial is loaded ahead (RealPlay does it at the start of
/// each round) and shown after the round; its events are re-raised for MyAd.AdmobAdapter. A shown
/// interstitial is used up, so the next one is loaded when it closes.
/// </summary>
public class AdMobManager : Singleton<AdMobManager>
{
    private string appId = "YOUR_ADMOB_APP_ID";
    private string interstitialId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    private string bannerId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

    private InterstitialAd interstitial;
    private bool isLoadingInterstitial;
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
    /// Does nothing while an interstitial is loaded or loading; otherwise replaces the old one.
    /// </summary>
    public void LoadInterstitial()
    {
        if (isLoadingInterstitial || IsLoadInterstitial())
        {
            return;
        }
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        isLoadingInterstitial = true;
        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdLoaded += (sender, e) =>
        {
            isLoadingInterstitial = false;
            OnAdLoaded.Invoke(this, e);
        };
        interstitial.OnAdFailedToLoad += (sender, e) =>
        {
            isLoadingInterstitial = false;
            OnAdFailedToLoad.Invoke(this, e);
        };
        interstitial.OnAdOpening += (sender, e) =>
        {
            OnAdOpening.Invoke(this, e);
        };
        interstitial.OnAdClosed += (sender, e) =>
        {
            OnAdClosed.Invoke(this, e);
            LoadInterstitial();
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
    /// Shows the interstitial when one is loaded; otherwise starts loading one for the next time.
    /// </summary>
    public void ShowInterstitial()
    {
        if (IsLoadInterstitial())
        {
            interstitial.Show();
        }
        else
        {
            LoadInterstitial();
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
