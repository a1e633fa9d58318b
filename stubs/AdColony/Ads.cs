// Stand-in for the AdColony Unity SDK (not on this machine): no network. Configure reports its zones
// and each RequestInterstitialAd is answered on a later frame, filled unless StandIn.AdNetworks.Fill is
// false; ShowAd plays an ad that ends at once, completed and rewarded, its callbacks on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public enum AdOrientationType
    {
        AdColonyOrientationLandscape
    }

    public class AppOptions
    {
        public string UserId;
        public AdOrientationType AdOrientation;
    }

    public class AdOptions
    {
        public bool ShowPrePopup;
        public bool ShowPostPopup;
    }

    public class Zone
    {
    }

    public class InterstitialAd
    {
        public string ZoneId;
    }

    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            Engine.Post(() =>
            {
                List<Zone> zones = new List<Zone>();
                foreach (string zoneId in zoneIds)
                {
                    zones.Add(new Zone());
                }
                OnConfigurationCompleted?.Invoke(zones);
            });
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            Engine.Post(() =>
            {
                if (StandIn.AdNetworks.Fill)
                {
                    OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
                }
                else
                {
                    OnRequestInterstitialFailedWithZone?.Invoke(zoneId);
                }
            });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            Console.WriteLine("[ad] AdColony video shown");
            Engine.Post(() =>
            {
                OnOpened?.Invoke(ad);
                OnRewardGranted?.Invoke(ad.ZoneId, true, "coins", 1);
                OnClosed?.Invoke(ad);
            });
        }

        // Not an SDK member: tests drop the handlers that earlier worlds' adapters added.
        internal static void ClearHandlers()
        {
            OnConfigurationCompleted = null;
            OnRequestInterstitial = null;
            OnRequestInterstitialFailedWithZone = null;
            OnOpened = null;
            OnClosed = null;
            OnExpiring = null;
            OnRewardGranted = null;
        }
    }
}
