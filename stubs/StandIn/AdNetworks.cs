// Stand-in switch for the ad SDKs (AdColony, GoogleMobileAds, Unity Ads are not on this machine):
// not an SDK API. Only tests use it: Fill = false makes every ad request of the three stand-ins fail
// to fill, as does no network (Engine.Offline); Reset (beside Engine.Reset) forgets the static SDK
// state and handlers of an earlier world.
namespace StandIn
{
    public static class AdNetworks
    {
        static bool fill = true;

        public static bool Fill
        {
            get { return fill && !UnityEngine.Engine.Offline; }
            set { fill = value; }
        }

        public static void Reset()
        {
            Fill = true;
            AdColony.Ads.ClearHandlers();
            UnityEngine.Advertisements.Advertisement.ResetForTest();
        }
    }
}
