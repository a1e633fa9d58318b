/*
 * Presents the AdMobManager singleton through the shared ad interfaces as an interstitial.
 * CreateAd takes AdMobManager.Instance and forwards its events, and loading, playing and the ready
 * checks all go to that manager.
 */
using System;
using UnityEngine;

namespace MyAd
{
    internal class AdmobAdapter : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        private AdMobManager _admobManager;
        private bool _isInit;

        /// <summary>
        /// Must run before IsLoaded, IsInit, LoadAd or PlayAd, which use _admobManager and throw
        /// NullReferenceException while it is unset.
        /// </summary>
        public void CreateAd()
        {
            _admobManager = AdMobManager.Instance;
            _admobManager.OnAdLoaded += (sender, e) =>
            {
                OnAdLoaded.Invoke(this, EventArgs.Empty);
            };
            _admobManager.OnAdOpening += (sender, e) =>
            {
                OnAdOpening.Invoke(this, EventArgs.Empty);
            };
            _admobManager.OnAdFailedToLoad += (sender, e) =>
            {
                OnAdFailedToLoad.Invoke(this, EventArgs.Empty);
            };
            // A close raises OnAdRewarded and then OnAdClosed, so every finished interstitial
            // counts as rewarded.
            _admobManager.OnAdClosed += (sender, e) =>
            {
                OnAdRewarded.Invoke(this, EventArgs.Empty);
                OnAdClosed.Invoke(this, EventArgs.Empty);
            };
            _admobManager.OnAdLeavingApplication += (sender, e) =>
            {
                OnAdLeavingApplication.Invoke(this, EventArgs.Empty);
            };
        }

        public void CreateInterstitialAd()
        {
        }

        public void CreateRewardAd()
        {
        }

        public bool IsLoaded()
        {
            return _admobManager.IsLoadInterstitial();
        }
        /// <summary>
        /// Returns the same value as IsLoaded: whether the manager has an interstitial loaded.
        /// </summary>
        public bool IsInit()
        {
            return _admobManager.IsLoadInterstitial();
        }
        /// <summary>
        /// adUnitId is ignored; the manager loads its own interstitial.
        /// </summary>
        public void LoadAd(string adUnitId = "")
        {
            _admobManager.LoadInterstitial();
        }
        public void SwitchGame()
        {
        }

        public void PlayAd()
        {
            _admobManager.ShowInterstitial();
        }

        /// <summary>
        /// Empty default handlers keep the Invoke calls above from throwing when nothing has
        /// subscribed.
        /// </summary>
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
