// Stand-in for the Google Mobile Ads Unity plugin's BannerView, AdSize and AdPosition (the SDK is not
// on this machine): no network; a banner is filled on a later frame (unless StandIn.AdNetworks.Fill is
// false) and shows itself once loaded, as the SDK's does, until hidden.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        private bool loaded;
        private bool hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Post(() =>
            {
                loaded = StandIn.AdNetworks.Fill;
                if (loaded && !hidden)
                {
                    Console.WriteLine("[ad] banner shown");
                }
            });
        }

        public void Show()
        {
            if (loaded && hidden)
            {
                Console.WriteLine("[ad] banner shown");
            }
            hidden = false;
        }

        public void Hide()
        {
            hidden = true;
        }
    }
}
