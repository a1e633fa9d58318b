using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace MyAd
{
    /// <summary>
    /// Wraps Unity Ads with one rewarded placement. Unity Ads loads its ads by itself once
    /// initialized, so loading only starts the initialization and IsLoaded asks whether the
    /// placement is ready.
    /// </summary>
    internal class UnityAdAdapter : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        private string gameId = "YOUR_UNITY_ADS_GAME_ID";
        private string placementId = "rewardedVideo";

        public void CreateAd()
        {
            Advertisement.Initialize(gameId, false);
        }

        public void CreateInterstitialAd()
        {
        }

        public void CreateRewardAd()
        {
        }

        public bool IsInit()
        {
            return Advertisement.isInitialized;
        }

        public bool IsLoaded()
        {
            return Advertisement.IsReady(placementId);
        }

        public void LoadAd(string adUnitId = "")
        {
            if (!Advertisement.isInitialized)
            {
                CreateAd();
            }
        }

        /// <summary>
        /// The result comes back through the callback: a finished video rewards and then closes,
        /// a skipped one reports skipping, a failed one reports the limit.
        /// </summary>
        public void PlayAd()
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            OnAdStarted.Invoke(this, EventArgs.Empty);
            Advertisement.Show(placementId, options);
        }

        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    OnAdRewarded.Invoke(this, EventArgs.Empty);
                    OnAdClosed.Invoke(this, EventArgs.Empty);
                    break;
                case ShowResult.Skipped:
                    OnAdSkipping.Invoke(this, EventArgs.Empty);
                    break;
                case ShowResult.Failed:
                    OnAdLimited.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        public event EventHandler<EventArgs> OnAdClosed = delegate { };

        public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };

        public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };

        public event EventHandler<EventArgs> OnAdLoaded = delegate { };

        public event EventHandler<EventArgs> OnAdOpening = delegate { };

        public event EventHandler<EventArgs> OnAdRewarded = delegate { };

        public event EventHandler<EventArgs> OnAdStarted = delegate { };
        public event EventHandler<EventArgs> OnAdSkipping = delegate { };
        public event EventHandler<EventArgs> OnAdLimited = delegate { };
    }
}
