// Stand-in for the Google Mobile Ads Unity plugin's MobileAds, AdRequest and event-args types
// (the SDK is not on this machine): no network; initialization and request options have no effect.
using System;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdErrorEventArgs : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }
}
