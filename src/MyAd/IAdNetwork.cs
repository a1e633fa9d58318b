using System;

namespace MyAd
{
    /// <summary>
    /// What MyAdNetwork asks of every ad network: set-up, load state, loading and playing, and the
    /// events it re-raises. The interstitial and reward parts come from the two interfaces below.
    /// </summary>
    public interface IAdNetwork : IInterstitialAdNetwork, IRewardAdNetwork
    {
        void CreateAd();
        bool IsInit();
        bool IsLoaded();
        void LoadAd(string adUnitId = "");
        void PlayAd();

        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<EventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnAdOpening;
        event EventHandler<EventArgs> OnAdStarted;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<EventArgs> OnAdLeavingApplication;
        event EventHandler<EventArgs> OnAdSkipping;
        event EventHandler<EventArgs> OnAdLimited;
    }

    public interface IInterstitialAdNetwork
    {
        void CreateInterstitialAd();
    }

    public interface IRewardAdNetwork
    {
        void CreateRewardAd();

        event EventHandler<EventArgs> OnAdRewarded;
    }
}
