// The make-money popup (PopupThemXuPart) in the menu scene, opened from its coin label and
// driven by host commands; then the branches it rests on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Config;
using GoogleMobileAds.Api;
using Phom.NgonNgu;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test opens the popup through Open, drives it with TestHost command strings, and checks the
/// result in two places: the coins stored in ZPlayerPrefs and the text dumps that Commands.Look
/// returns.
/// </summary>
public class MoneyTests
{
    /// <summary>
    /// Both prefixes end with a slash because child names are appended to them directly, as in P +
    /// "MainBody/ButtonVideo".
    /// </summary>
    const string P = "Canvas/PopupThemXu/", Noti = "CanvasNoti/BoardNoti(Clone)/";

    /// <summary>A fresh world holding the popup, opened, with coins in the player's purse.</summary>
    static GameObject Open(long xu = 0, bool fill = true)
    {
        // Open resets the world, the ad fill flag and two static fields by reflection before
        // starting the menu, so a video flag or store listener left by an earlier test does not
        // carry into this one.
        TestHost.Fresh();
        StandIn.AdNetworks.Fill = fill;
        const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(AdVideoManager).GetField("_watchingVideo", S).SetValue(null, false);
        typeof(CodelessIAPStoreListener).GetField("instance", S).SetValue(null, null);
        ZPlayerPrefs.SetString("playerName", "An");
        // A first_run of 1 in ZPlayerPrefs makes Switcher.Get("first_run") false, as
        // SwitcherFirstRunNeedsBothFlagsUnsetAndCoinsBelowTheFirstSalary shows, so the menu starts
        // past its first run.
        ZPlayerPrefs.SetInt("first_run", 1);
        ZPlayerPrefs.SetLong("playerXu", xu);
        MenuTests.Start();
        TestHost.Run("click Canvas/Xu");
        // The popup is looked up right after the click, and one simulated second passes before it
        // is returned.
        GameObject popup = Commands.Find("Canvas/PopupThemXu");
        TestHost.Run("wait 1");
        return popup;
    }

    /// <summary>
    /// Joining the dump's lines lets Assert.Contains match a child's path and its text as a single
    /// substring, such as "Top/Xu  text=\"4.000\"".
    /// </summary>
    static string Seen(string path) => string.Join("\n", Commands.Look(path));

    /// <summary>
    /// This reads the private hidden flag of the banner held by AdMobManager.
    /// </summary>
    static bool BannerHidden() =>
        TestHost.Field<bool>(TestHost.Field<BannerView>(Singleton<AdMobManager>.Instance, "bannerView"), "hidden");

    [Fact]
    public void AWatchedVideoPaysTheVideoSalaryWithItsNoticeAndTheLevelCheck()
    {
        Open(4000);
        // The coins are shown with dot grouping (4000 as "4.000"). The +150 and +300 rows match
        // DealerSalary and VideoSalary at low coins in PayTablesFollowTheLevelAndTheCardValue.
        Assert.Contains("Top/Xu  text=\"4.000\"", Seen(P + "Top"));
        Assert.Contains("ButtonDealer/Xu  text=\"+150\"", Seen(P + "MainBody"));
        Assert.Contains("ButtonVideo/Xu  text=\"+300\"", Seen(P + "MainBody"));
        Assert.False(BannerHidden());

        // Run returns what was logged during its commands, so the "[ad]" line shows which network
        // played the video.
        string shown = TestHost.Run("click " + P + "MainBody/ButtonVideo", "wait 1");
        Assert.Contains("[ad] AdColony video shown", shown);
        Assert.Contains("Bạn được thưởng 300 Xu", Seen(Noti + "Body"));
        // 4000 + 300 = 4300 is the exact lower bound of level 1 (MoneyToLevel(4299) is 0). Closing
        // the reward notice therefore brings the level notice and stores level 1.
        Assert.Equal(4300, ZPlayerPrefs.GetLong("playerXu"));
        Assert.Contains("text=\"4.300\"", Seen(P + "Top/Xu"));

        TestHost.Run("click " + Noti + "ButtonOk");
        Assert.Contains(LevelManager.MoneyToLevelName(4300), Seen(Noti + "Body"));
        Assert.Equal(1, PlayerPrefs.GetInt("level"));

        TestHost.Run("click " + P + "Top/ButtonClose");
        Assert.True(BannerHidden());
    }

    [Fact]
    public void DealingThe52CardsPaysTheDealerThenRestartsOrExits()
    {
        Open();
        // Each drag starts at the origin. Card i is dealt with toSeat[i % 4], so the first card
        // goes to Player0's back card, as asserted below.
        string[] toSeat = { "drag 0 0 -100 -100", "drag 0 0 100 0", "drag 0 0 0 100", "drag 0 0 -100 0" };
        string left = P + "WaiterDiv/CardsLeft";
        // The counter still reads 52 after these two drags, so they deal no card.
        TestHost.Run("click " + P + "MainBody/ButtonDealer", "drag 0 0 100 0", "drag 300 300 200 200");
        Assert.Contains("text=\"52\"", Seen(left));

        TestHost.Run(toSeat[0], "wait 0.6");
        Assert.Contains("text=\"51\"", Seen(left));
        Assert.Equal(Commands.Find(P + "WaiterDiv/Player0/BackCard").transform.position,
            Commands.Find(P + "WaiterDiv/Card(Clone)").transform.position);

        // Cards 1 to 51 finish the deck. After 1.2 seconds the dealer salary of 150 has been added
        // to the 0 coins.
        for (int i = 1; i < 52; i++) TestHost.Run(toSeat[i % 4]);
        TestHost.Run("wait 1.2");
        Assert.Equal(150, ZPlayerPrefs.GetLong("playerXu"));
        Assert.Contains("ButtonYes/Text  text=\"" + NgonNguFactory.Instance.Again + "\"", Seen("CanvasNoti"));
        Assert.Contains("ButtonNo/Text  text=\"" + NgonNguFactory.Instance.NoAgain + "\"", Seen("CanvasNoti"));
        // Yes restarts the deck at 52, and the zero-length drag that follows deals nothing.
        TestHost.Run("click CanvasNoti/BoardChoose(Clone)/ButtonYes", "drag 0 0 0 0");
        Assert.Contains("text=\"52\"", Seen(left));
        TestHost.Run(toSeat[0]);
        Assert.Contains("text=\"51\"", Seen(left));

        for (int i = 1; i < 52; i++) TestHost.Run(toSeat[i % 4]);
        TestHost.Run("wait 1.2", "click CanvasNoti/BoardChoose(Clone)/ButtonNo");
        // A second full deck pays another 150 (150 + 150 = 300). No then closes WaiterDiv and
        // brings back the main body.
        Assert.Equal(300, ZPlayerPrefs.GetLong("playerXu"));
        Assert.Contains("text=\"300\"", Seen(P + "Top/Xu"));
        Assert.Null(Commands.Find(P + "WaiterDiv"));
        Assert.NotNull(Commands.Find(P + "MainBody/ButtonDealer"));
    }

    [Fact]
    public void APurchaseIsAnsweredUnpaidAndOnlyATestPaysIt()
    {
        // Logged captures the log written while the popup opens, which is where the store reports
        // its initialization.
        string log = TestHost.Logged(() => Open());
        Assert.Contains("IAP Initialized", log);
        TestHost.Run("click " + P + "MainBody/PurchaseButtonElement");
        Assert.Contains("Card500k/Price  text=\"+5.000.000 Xu\"", Seen(P + "NapCardBody"));

        // The first click on Card50k is answered as declined, so the notice shows PaymentDeclined
        // and the coins stay at 0.
        TestHost.Run("click " + P + "NapCardBody/Card50k", "wait 0.2");
        Assert.Contains(NgonNguFactory.Instance.PaymentDeclined, Seen(Noti + "Body"));
        Assert.Equal(0, ZPlayerPrefs.GetLong("playerXu"));

        // Completing the "50k" product and running one frame pays 150000, the same as
        // GetCardSalary("50k") in the pay table test.
        StandIn.Store.CompletePurchaseForTest(CodelessIAPStoreListener.Instance.StoreController, "50k");
        Engine.Frame();
        Assert.Contains("150.000 Xu", Seen(Noti + "Body"));
        Assert.Equal(150000, ZPlayerPrefs.GetLong("playerXu"));
    }

    [Fact]
    public void AVideoOfAdColonysInterstitialZoneRewardsTwiceButPaysOnce()
    {
        Open();
        // Only the interstitial zone ready: its ad rewards when granted and again when closed.
        var networks = TestHost.Field<List<MyAd.MyAdNetwork>>(Singleton<AdVideoManager>.Instance, "ListNetwork");
        var ads = TestHost.Field<IDictionary>(TestHost.Field<object>(networks[0], "network"), "Ads");
        // The reward zone's entry is set to null, leaving only the interstitial zone. Even so, the
        // coins rise by one VideoSalary (0 + 300) and timeWatchVideo counts one watched video.
        ads["YOUR_ADCOLONY_REWARD_ZONE_ID"] = null;
        TestHost.Run("click " + P + "MainBody/ButtonVideo", "wait 1");
        Assert.Equal(300, ZPlayerPrefs.GetLong("playerXu"));
        Assert.Equal(1f, ZPlayerPrefs.GetFloat("timeWatchVideo", 0));
    }

    [Fact]
    public void WithNoAdTheRetriesEndInPleaseRetryOrStopWhenTheLoadingNoticeCloses()
    {
        // With fill off, no network has an ad. After 10 seconds the loading notice is still up;
        // after 16 seconds in all, PleaseRetry is shown.
        Open(0, false);
        TestHost.Run("click " + P + "MainBody/ButtonVideo", "wait 10");
        Assert.Contains(NgonNguFactory.Instance.Loading, Seen("CanvasNoti"));
        TestHost.Run("wait 6");
        Assert.Contains(NgonNguFactory.Instance.PleaseRetry, Seen(Noti + "Body"));

        // The second attempt closes the loading notice while it is retrying. Sixteen seconds later
        // CanvasNoti has no children, so the retries stopped without a PleaseRetry notice.
        TestHost.Run("click " + Noti + "ButtonOk", "click " + P + "MainBody/ButtonVideo",
            "click CanvasNoti/BoardLoading(Clone)/ButtonClose", "wait 16");
        Assert.Empty(Commands.Children(Commands.Find("CanvasNoti")));
        Assert.Equal(0, ZPlayerPrefs.GetLong("playerXu"));
    }

    [Fact]
    public void OfflineTheVideoButtonAsksForAConnection()
    {
        // Engine.Offline is static, so the finally block turns it back off even when an assertion
        // fails, and later tests do not run offline.
        Engine.Offline = true;
        try
        {
            Open();
            TestHost.Run("click " + P + "MainBody/ButtonVideo", "wait 1");
            Assert.Contains(NgonNguFactory.Instance.MustHaveConnect, Seen(Noti + "Body"));
        }
        finally { Engine.Offline = false; }
    }

    [Fact]
    public void EachPurchaseFailureReasonShowsItsOwnNotice()
    {
        GameObject popup = Open();
        // Passing true also searches inactive children, so the charge manager is found while its
        // panel is hidden.
        var charge = popup.GetComponentInChildren<CardChargeManager>(true);
        NgonNguFactory t = NgonNguFactory.Instance;
        var reasons = new Dictionary<PurchaseFailureReason, string>
        {
            { PurchaseFailureReason.DuplicateTransaction, t.DuplicateTransaction },
            { PurchaseFailureReason.ExistingPurchasePending, t.ExistingPurchasePending },
            { PurchaseFailureReason.PaymentDeclined, t.PaymentDeclined },
            { PurchaseFailureReason.ProductUnavailable, t.ProductUnavailable },
            { PurchaseFailureReason.PurchasingUnavailable, t.PurchasingUnavailable },
            { PurchaseFailureReason.SignatureInvalid, t.SignatureInvalid },
        };
        foreach (var r in reasons)
        {
            // PurchaseFailed is called directly with a null product. One frame is run for each
            // reason before its body text and the Failed title are checked.
            charge.PurchaseFailed(null, r.Key);
            Engine.Frame();
            Assert.Contains(r.Value, Seen(Noti + "Body"));
            Assert.Contains(t.Failed, Seen(Noti + "Title"));
        }
    }

    [Fact]
    public void AnAdMobVideoWatchedToTheEndPaysTheVideoSalary()
    {
        Open();
        // AddNetwork appends AdMob, and reversing ListNetwork puts it first. The wait before the
        // click lets it load, and the log then names AdMob's rewarded video.
        Singleton<AdVideoManager>.Instance.AddNetwork("Admob");
        TestHost.Field<List<MyAd.MyAdNetwork>>(Singleton<AdVideoManager>.Instance, "ListNetwork").Reverse();
        string shown = TestHost.Run("wait 1", "click " + P + "MainBody/ButtonVideo", "wait 1");
        Assert.Contains("[ad] rewarded video shown", shown);
        Assert.Equal(300, ZPlayerPrefs.GetLong("playerXu"));
    }
}
