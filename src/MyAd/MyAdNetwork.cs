/*
 * Gives callers one ad object whatever the network. The constructor picks an adapter by name, and
 * every interface call is passed straight to it. AddHandle re-raises each of the adapter's nine
 * interface events as this object's own event.
 */
using System;

namespace MyAd
{
    public class MyAdNetwork : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        /// <summary>
        /// Set to the name passed to the constructor, even when that name fell back to AdColony.
        /// </summary>
        private string Type = "Adcolony";
        private IAdNetwork network;
        public event EventHandler<EventArgs> OnAdClosed = delegate { };
        public event EventHandler<EventArgs> OnAdFailedToLoad = delegate { };
        public event EventHandler<EventArgs> OnAdLeavingApplication = delegate { };
        public event EventHandler<EventArgs> OnAdLoaded = delegate { };
        public event EventHandler<EventArgs> OnAdOpening = delegate { };
        public event EventHandler<EventArgs> OnAdRewarded = delegate { };
        public event EventHandler<EventArgs> OnAdStarted = delegate { };
        public event EventHandler<EventArgs> OnAdSkipping = delegate { };
        public event EventHandler<EventArgs> OnAdLimited = delegate { };

        /// <summary>
        /// An unrecognized name, or null, which matches no case, falls back to AdcolonyAdapter, so
        /// network is never null afterwards. For example, "Admob" selects AdmobVideoAdapter, not
        /// AdmobAdapter.
        /// </summary>
        public MyAdNetwork(string typeNetwork)
        {
            switch (typeNetwork)
            {
                case "Unity":
                    network = new UnityAdAdapter();
                    break;
                case "Adcolony":
                    network = new AdcolonyAdapter();
                    break;
                case "Admob":
                    network = new AdmobVideoAdapter();
                    break;
            }
            if (network == null)
            {
                network = new AdcolonyAdapter();
            }
            // Subscribing in the constructor gives each of the adapter's interface events a
            // handler before any ad call is made.
            AddHandle();
            Type = typeNetwork;
        }

        /// <summary>
        /// The shown adapters do their SDK setup in CreateAd, so call it before LoadAd or PlayAd.
        /// </summary>
        public void CreateAd()
        {
            network.CreateAd();
        }

        public void CreateInterstitialAd()
        {
            network.CreateInterstitialAd();
        }

        public void CreateRewardAd()
        {
            network.CreateRewardAd();
        }

        public bool IsLoaded()
        {
            return network.IsLoaded();
        }

        public void LoadAd(string adUnitId = "")
        {
            network.LoadAd(adUnitId);
        }

        public void PlayAd()
        {
            network.PlayAd();
        }

        /// <summary>
        /// The original sender is passed on, so handlers see the adapter, not this object, as
        /// sender.
        /// </summary>
        private void AddHandle()
        {
            network.OnAdLoaded += (sender, args) =>
            {
                OnAdLoaded.Invoke(sender, args);
            };
            network.OnAdFailedToLoad += (sender, args) =>
            {
                OnAdFailedToLoad.Invoke(sender, args);
            };
            network.OnAdOpening += (sender, args) =>
            {
                OnAdOpening.Invoke(sender, args);
            };
            network.OnAdStarted += (sender, args) =>
            {
                OnAdStarted.Invoke(sender, args);
            };
            network.OnAdRewarded += (sender, args) =>
            {
                OnAdRewarded.Invoke(sender, args);
            };
            network.OnAdClosed += (sender, args) =>
            {
                OnAdClosed.Invoke(sender, args);
            };
            network.OnAdLeavingApplication += (sender, args) =>
            {
                OnAdLeavingApplication.Invoke(sender, args);
            };
            network.OnAdSkipping += (sender, args) =>
            {
                OnAdSkipping.Invoke(sender, args);
            };
            network.OnAdLimited += (sender, args) =>
            {
                OnAdLimited.Invoke(sender, args);
            };
        }

        /// <summary>
        /// The meaning depends on the adapter. AdColony reports finished configuration,
        /// AdmobAdapter a loaded interstitial, and AdmobVideoAdapter an existing rewarded ad
        /// object.
        /// </summary>
        public bool IsInit()
        {
            return network.IsInit();
        }
    }
}
