/*
 * Puts the AdColony SDK behind the shared ad interfaces using two zones. The first is requested as
 * a plain interstitial and the second as a reward ad without popups. CreateAd configures the SDK
 * and subscribes to its static events. Those handlers keep the Ads dictionary, keyed by zone id,
 * holding either the ready ad or null, and turn SDK callbacks into this class's events. A
 * successful configuration sets isInit and requests both zones, and every close clears its zone
 * and requests again.
 */
using AdColony;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyAd
{
    internal class AdcolonyAdapter : IAdNetwork, IInterstitialAdNetwork, IRewardAdNetwork
    {
        private bool isInit;

        /// <summary>
        /// A null value means the zone has no ad ready. LoadAd treats a missing key the same way,
        /// while IsLoaded and PlayAd only look at values that are not null.
        /// </summary>
        private Dictionary<string, InterstitialAd> Ads = new Dictionary<string, InterstitialAd>();
        private string[] zoneIds = new string[] { "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID", "YOUR_ADCOLONY_REWARD_ZONE_ID" };
        private string appId = "YOUR_ADCOLONY_APP_ID";

        /// <summary>
        /// Each call adds another set of handlers to AdColony's static events, so calling it twice
        /// makes every callback run twice.
        /// </summary>
        public void CreateAd()
        {
            Config();
            RegisterForAdsCallbacks();
        }

        private void Config()
        {
            zoneIds = new string[] { "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID", "YOUR_ADCOLONY_REWARD_ZONE_ID" };
            appId = "YOUR_ADCOLONY_APP_ID";
            AppOptions appOptions = new AppOptions();
            appOptions.UserId = DeviceUniqueIdentifier.Id;
            appOptions.AdOrientation = AdOrientationType.AdColonyOrientationLandscape;
            AdColony.Ads.Configure(appId, appOptions, zoneIds);
        }

        private void RegisterForAdsCallbacks()
        {
            AdColony.Ads.OnRequestInterstitial += delegate (InterstitialAd ad)
            {
                this.Ads[ad.ZoneId] = ad;
            };
            AdColony.Ads.OnExpiring += delegate (InterstitialAd ad)
            {
                this.Ads[ad.ZoneId] = null;

            };
            AdColony.Ads.OnRewardGranted += delegate (string zoneId, bool success, string name, int amount)
            {
                if (success)
                {
                    OnAdRewarded.Invoke(this, EventArgs.Empty);
                }
            };
            AdColony.Ads.OnOpened += delegate (InterstitialAd ad)
            {
                this.Ads[ad.ZoneId] = null;
                OnAdStarted.Invoke(this, EventArgs.Empty);

            };
            // After clearing the zone it requests fresh ads. It raises OnAdRewarded when the
            // closed ad belongs to zoneIds[0], and then raises OnAdClosed. Ads from the other zone
            // raise OnAdRewarded only through OnRewardGranted with success.
            AdColony.Ads.OnClosed += delegate (InterstitialAd ad)
            {
                this.Ads[ad.ZoneId] = null;
                LoadAd("");
                if (ad.ZoneId == zoneIds[0])
                {
                    OnAdRewarded.Invoke(this, EventArgs.Empty);
                }
                OnAdClosed.Invoke(this, EventArgs.Empty);
            }
            ;
            AdColony.Ads.OnRequestInterstitialFailedWithZone += delegate (string zoneId)
            {
                this.Ads[zoneId] = null;
            };

            // A null or empty zone list calls Config again instead of marking the adapter ready. A
            // nonempty list sets isInit and requests both zones.
            AdColony.Ads.OnConfigurationCompleted += delegate (List<Zone> zones)
            {
                if (zones == null || zones.Count <= 0)
                {
                    Config();
                }
                else
                {
                    isInit = true;
                    LoadAd("");
                }
            };



        }
        public void CreateInterstitialAd()
        {
            AdColony.Ads.RequestInterstitialAd(zoneIds[0], null);
        }

        public void CreateRewardAd()
        {
            AdOptions options = new AdOptions();
            options.ShowPrePopup = false;
            options.ShowPostPopup = false;
            AdColony.Ads.RequestInterstitialAd(zoneIds[1], options);
        }

        public bool IsLoaded()
        {
            foreach (KeyValuePair<string, InterstitialAd> entry in Ads)
            {
                if (entry.Value != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A nonempty id requests that zone directly with no options. An empty id requests only the
        /// zones lacking a ready ad, the reward zone first, so a zone that already holds an ad is
        /// not requested again.
        /// </summary>
        public void LoadAd(string adUnitId = "")
        {
            if (adUnitId != "")
            {
                AdColony.Ads.RequestInterstitialAd(adUnitId, null);
            }
            else
            {
                if (!(Ads.ContainsKey(zoneIds[1])) || Ads[zoneIds[1]] == null)
                {
                    CreateRewardAd();
                }
                if (!Ads.ContainsKey(zoneIds[0]) || Ads[zoneIds[0]] == null)
                {
                    CreateInterstitialAd();
                }
            }

        }

        /// <summary>
        /// Shows the first ready ad met while enumerating the dictionary, whichever zone it belongs
        /// to, and does nothing when none is ready. The entry stays set until OnOpened clears it.
        /// </summary>
        public void PlayAd()
        {
            foreach (KeyValuePair<string, InterstitialAd> entry in Ads)
            {
                if (entry.Value != null)
                {
                    AdColony.Ads.ShowAd(entry.Value);
                    return;
                }
            }
        }


        /// <summary>
        /// Every event starts with an empty delegate, so the Invoke calls in the handlers work even
        /// with no subscriber.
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

        public bool IsInit()
        {
            return isInit;
        }
    }
}
