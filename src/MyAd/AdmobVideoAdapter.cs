using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace MyAd
{
    /// <summary>
    /// Wraps a single AdMob rewarded ad. The static Instance is the last adapter whose CreateAd
    /// ran, and CallbackClose raises its events.
    /// </summary>
    public class AdmobVideoAdapter : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        /// <summary>
        /// Each event is declared with no default handler, so raising one with no subscriber throws
        /// NullReferenceException; the try blocks in the handlers swallow that (the close handler
        /// logs what it catches).
        /// </summary>
        private static AdmobVideoAdapter Instance;
        private RewardedAd rewardedAd;
        private static bool callbackCalled = false;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdFailedToShow;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<EventArgs> OnAdSkipping;
        public event EventHandler<EventArgs> OnAdLimited;
        public event EventHandler<EventArgs> OnAdRewarded;

        public void CreateAd()
        {

            // Instance must be set before the ad loads, since the close handler goes through it.
            Instance = this;
            InitApp();
            CreateAndLoadRewardedAd();
        }

        private void InitApp()
        {
            string appId = "YOUR_ADMOB_APP_ID";
            MobileAds.SetiOSAppPauseOnBackground(true);
            MobileAds.Initialize(appId);
        }

        private void CreateAndLoadRewardedAd()
        {
            string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
            this.rewardedAd = new RewardedAd(adUnitId);

            // Called when an ad request has successfully loaded.
            this.rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
            // Called when an ad request failed to load.
            this.rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
            // Called when an ad is shown.
            this.rewardedAd.OnAdOpening += HandleRewardedAdOpening;
            // Called when an ad request failed to show.
            this.rewardedAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
            // Called when the user should be rewarded for interacting with the ad.
            this.rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
            // Called when the ad is closed.
            this.rewardedAd.OnAdClosed += HandleRewardedAdClosed;

            // Create an ad request.
            AdRequest request = CreateAdRequest();

            // Load the rewarded ad with the request.
            this.rewardedAd.LoadAd(request);

        }

        private AdRequest CreateAdRequest()
        {
            // The request is built the same way on every load, including the "SIMULATOR" test
            // device.
            return new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
        }

        public void HandleRewardedAdLoaded(object sender, EventArgs args)
        {
            try
            {
                OnAdLoaded.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {

            }
        }

        public void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
        {
            try
            {
                OnAdFailedToLoad.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {

            }
        }

        public void HandleRewardedAdOpening(object sender, EventArgs args)
        {
            try
            {
                OnAdOpening.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {

            }
        }

        public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
        {
            try
            {
                OnAdFailedToShow.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {

            }
        }

        public void HandleRewardedAdClosed(object sender, EventArgs args)
        {
            try
            {
                CallbackClose();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Earning a reward sets a static flag and raises OnAdRewarded.
        /// </summary>
        public void HandleUserEarnedReward(object sender, Reward args)
        {
            try
            {
                callbackCalled = true;
                OnAdRewarded.Invoke(this, EventArgs.Empty);
            }
            catch (Exception)
            {

            }
        }

        private static void CallbackClose()
        {
            Instance.OnAdClosed.Invoke(Instance, EventArgs.Empty);
        }

        public void CreateInterstitialAd()
        {
        }

        public void CreateRewardAd()
        {
        }

        public bool IsInit()
        {
            return rewardedAd != null;
        }

        /// <summary>
        /// Throws when CreateAd has not run, because rewardedAd is still null.
        /// </summary>
        public bool IsLoaded()
        {
           return rewardedAd.IsLoaded();
        }

        public void LoadAd(string adUnitId = "")
        {
            if (rewardedAd == null)
            {
                CreateAndLoadRewardedAd();
            }
            else
            {
                AdRequest request = CreateAdRequest();
                rewardedAd.LoadAd(request);
            }
        }

        /// <summary>
        /// When no ad is ready, this starts a load rather than showing anything, so the caller must
        /// call it again after OnAdLoaded.
        /// </summary>
        public void PlayAd()
        {
            if (this.rewardedAd.IsLoaded())
            {
                this.rewardedAd.Show();
            }
            else
            {
                LoadAd("");
            }
        }
    }
}
