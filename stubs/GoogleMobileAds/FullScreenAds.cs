// Stand-in for the Google Mobile Ads Unity plugin's InterstitialAd and RewardedAd (the SDK is not on
// this machine): no network. LoadAd is answered on a later frame (filled unless StandIn.AdNetworks.Fill
// is false); Show plays an ad that ends at once, its callbacks coming on the next frame as the SDK's do.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Never raised in this stub, unlike the SDK, which raises it when a tap on the ad leaves
        /// the app.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// adUnitId is ignored here, unlike the SDK, which loads ads of that unit.
        /// </summary>
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Post(() =>
            {
                if (destroyed)
                {
                    return;
                }
                loaded = StandIn.AdNetworks.Fill;
                if (loaded)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            loaded = false;
            Console.WriteLine("[ad] interstitial shown");
            Engine.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class RewardedAd
    {
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public RewardedAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Post(() =>
            {
                loaded = StandIn.AdNetworks.Fill;
                if (loaded)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAdFailedToLoad?.Invoke(this, new AdErrorEventArgs());
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Engine.Post(() => OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs()));
                return;
            }
            loaded = false;
            Console.WriteLine("[ad] rewarded video shown");
            Engine.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                // This Reward has no type or amount, unlike the SDK's, which carries the Type and
                // Amount of the ad unit.
                OnUserEarnedReward?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
