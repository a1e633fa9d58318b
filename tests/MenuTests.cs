// The start, the Loading and MenuStart scenes, through the host's commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Phom.NgonNgu;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These tests call TestHost.Fresh themselves where they need a clean store. The class has no
/// Dispose.
/// </summary>
public class MenuTests
{
    /// <summary>Game statics that a new start of the program would not have.</summary>
    internal static void ResetStatics()
    {
        // Public and non-public flags together reach every static field named below.
        const BindingFlags s = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        ((Dictionary<string, bool>)typeof(Switcher).GetField("SwitchSaved", s).GetValue(null)).Clear();
        ((Dictionary<string, bool>)typeof(Switcher).GetField("SwitchEachGame", s).GetValue(null)).Clear();
        typeof(Switcher).GetField("inited", s).SetValue(null, false);
        NotiBoard.notiBoard = null;
        // Each closed type Singleton<T> has its own static fields, so the quitting flag has to be
        // cleared for each of the four types.
        foreach (Type t in new[] { typeof(Manager.Audio), typeof(ScreenFaderSingleton), typeof(AdVideoManager), typeof(AvatarSprites) })
            typeof(Singleton<>).MakeGenericType(t).GetField("applicationIsQuitting", s).SetValue(null, false);
        NgonNguFactory.ResetNgonNgu();
    }

    /// <summary>Starts the program again on the saved preferences and waits for the menu.</summary>
    internal static void Start()
    {
        // Saving comes first, so values the test set since the last save are the ones Reload reads
        // back after the engine reset.
        PlayerPrefs.Save();
        Engine.Reset();
        ResetStatics();
        PlayerPrefs.Reload();
        TestHost.Load("Loading");
        // One second of frames takes the Loading scene through its fade to MenuStart.
        Engine.Wait(1);
    }

    /// <summary>A returning player with these coins.</summary>
    static void Player(long xu)
    {
        ZPlayerPrefs.SetString("playerName", "An");
        // Unlike CloudTests.Returning, this also stores first_run as 1 and starts the program, so
        // the tests that use it reach the menu without the name and avatar popups.
        ZPlayerPrefs.SetInt("first_run", 1);
        ZPlayerPrefs.SetLong("playerXu", xu);
        Start();
    }

    /// <summary>
    /// The ?. gives null when nothing is found at the path.
    /// </summary>
    static string Text(string path) => Commands.Find(path)?.GetComponent<Text>().text;

    [Fact]
    public void LoadingFadesToTheMenuWithItsMusicVersionAndAStableDeviceId()
    {
        TestHost.Fresh();
        TestHost.Load("Loading");
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        // The sound log is captured while the Loading scene fades to the menu.
        string heard = TestHost.Logged(() => Engine.Wait(1));
        Assert.Equal("MenuStart", SceneManager.GetActiveScene().name);
        Assert.Equal("version 1.0", Text("Canvas/Version"));
        // The expected track depends on the local hour: before noon one piece, otherwise the
        // other.
        Assert.Contains("[sound] " + (DateTime.Now.Hour < 12 ? "catchy-comedy-jazz" : "grenadier-jazz"), heard);
        string id = DeviceUniqueIdentifier.Id;
        Start();
        // The device id read before the restart comes back unchanged after it.
        Assert.Equal(id, DeviceUniqueIdentifier.Id);
    }

    [Fact]
    public void FirstRunAsksNameAndAvatarGivesTheGiftAndIsNotRepeated()
    {
        TestHost.Fresh();
        Start();
        Assert.True(Switcher.Get("first_run"));
        // Saving with an empty name, and then saving without an avatar, each show a message on
        // CanvasOverLay. The tenth-index avatar element is then chosen, which is why idAvatar is
        // asserted as 10.
        string o = TestHost.Run("click Canvas/PopupInputName/Save", "look CanvasOverLay",
            "type Canvas/PopupInputName/Input Lan", "click Canvas/PopupInputName/Save",
            "click Canvas/ChonAvatar/Save", "look CanvasOverLay",
            "click Canvas/ChonAvatar/Content/AvatarElement(Clone)[10]", "click Canvas/ChonAvatar/Save", "look CanvasNoti");
        Assert.Contains("text=\"Tên không được để trống\"", o);
        Assert.Contains("text=\"Hãy chọn 1 ảnh đại diện\"", o);
        Assert.Contains("Lần đầu gia nhập!\\n Bạn được tặng 1000 Xu", o);
        // The 1000-coin gift is added only when the notice's Ok is pressed. The coins show as "0"
        // before and "1.000" after, with the group separator.
        Assert.Equal("0", Text("Canvas/Xu"));
        TestHost.Run("click CanvasNoti/BoardNoti(Clone)/ButtonOk");
        Assert.Equal("1.000", Text("Canvas/Xu"));
        Assert.Equal(10, ZPlayerPrefs.GetInt("idAvatar", -1));
        Start();
        Assert.False(Switcher.Get("first_run"));
        Assert.Null(Commands.Find("Canvas/PopupInputName"));
        Assert.Equal("Chào mừng Lan quay trở lại Sòng Bài!", Text("Canvas/Lily/Guide/Chat/Text"));
    }

    [Fact]
    public void CoinsOfTheOldStoreAreRestoredOnceOnWelcomeBack()
    {
        TestHost.Fresh();
        _ = DeviceUniqueIdentifier.Id;
        // The old store keeps 50000 under an encoded key and value, while Player below writes 1000
        // into the new store.
        PlayerPrefs.SetString(ZPlayerPrefsOld.MaHoa("playerXu"), ZPlayerPrefsOld.MaHoa("50000"));
        Player(1000);
        Assert.Equal("Chào mừng An quay trở lại Sòng Bài!", Text("Canvas/Lily/Guide/Chat/Text"));
        // On welcome back the old store's 50000 replaces the 1000.
        Assert.Equal("50.000", Text("Canvas/Xu"));
        ZPlayerPrefs.SetLong("playerXu", 2000);
        Start();
        // After a restart the new value 2000 stays, so the old coins are restored only once.
        Assert.Equal("2.000", Text("Canvas/Xu"));
    }

    [Fact]
    public void TappingLilyStepsThroughTheGuideThenChats()
    {
        TestHost.Fresh();
        Start();
        TestHost.Run("type Canvas/PopupInputName/Input Lan", "click Canvas/PopupInputName/Save",
            "click Canvas/ChonAvatar/Content/AvatarElement(Clone)[0]", "click Canvas/ChonAvatar/Save");
        Assert.StartsWith("Xin chào Lan!", Text("Canvas/Lily/Guide/Chat/Text"));
        GuideMenuStart lily = UnityEngine.Object.FindObjectOfType<GuideMenuStart>();
        // Each entry is the hand marker expected at that step of the guide; null means step 1
        // shows no hand.
        string[] hands = { "Canvas/TaoBan/hand", null, "Canvas/Xu/hand", "Canvas/AmThanh/hand" };
        for (int i = 0; i < 4; i++)
        {
            TestHost.Run("click Canvas/Lily/Guide");
            Assert.Equal(lily.listTexts[i], Text("Canvas/Lily/Guide/Chat/Text"));
            // At each step exactly the expected hand exists and every other listed hand is gone.
            Assert.Equal(hands.Where(h => h != null && Commands.Find(h) != null), hands[i] == null ? new string[0] : new[] { hands[i] });
        }
        // The next two taps end the guide, and the chat bubble is removed.
        TestHost.Run("click Canvas/Lily/Guide", "click Canvas/Lily/Guide");
        Assert.Null(Commands.Find("Canvas/Lily/Guide/Chat"));
        TestHost.Run("click Canvas/Lily/Guide");
        Assert.Contains(Text("Canvas/Lily/Guide/Chat/Text"), lily.listChats);
        TestHost.Run("click Canvas/Lily/Sexy");
        Assert.Contains(Text("Canvas/Lily/Guide/Chat/Text"), lily.listSexyChats);
    }

    [Fact]
    public void ATableNeedsCoinsForItsBetElseTheNoticeOpensMakeMoney()
    {
        TestHost.Fresh();
        Player(50);
        // With only 50 coins, the default table of level "Tập Chơi" and bet 100 is refused.
        string o = TestHost.Run("click Canvas/TaoBan", "look Canvas/PopupTaoBan", "click Canvas/PopupTaoBan/Play", "look CanvasNoti");
        Assert.Contains("CapDo  text=\"Tập Chơi\"", o);
        Assert.Contains("MucCuoc  text=\"100\"", o);
        Assert.Contains("Bạn không đủ Xu để vào bàn chơi", o);
        // The refusal sends exactly one analytics event, named hetXu.
        Assert.Equal("hetXu", Analytics.Events.Single().Name);
        Assert.Null(Commands.Find("Canvas/PopupThemXu"));
        TestHost.Run("click CanvasNoti/BoardNoti(Clone)/ButtonOk");
        // The top-up popup opens only after the notice's Ok is pressed.
        Assert.NotNull(Commands.Find("Canvas/PopupThemXu"));
        TestHost.Run("slide Canvas/PopupTaoBan/Slider 0");
        // Sliding to 0 gives the lowest bet, 20. It is saved as moneyBet, and 50 coins can now
        // cover it.
        Assert.Equal("20", Text("Canvas/PopupTaoBan/MucCuoc"));
        Assert.Equal(20, ZPlayerPrefs.GetLong("moneyBet"));
        TestHost.Run("click Canvas/PopupTaoBan/Play", "wait 1.5");
        Assert.Equal("Play", SceneManager.GetActiveScene().name);
        // The chosen level is kept in plain PlayerPrefs under capDoVanBai.
        Assert.Equal("Tập Chơi", PlayerPrefs.GetString("capDoVanBai"));
    }

    [Fact]
    public void SoundAndVoiceSwitchesStayAfterARestartAndTheLinksPrintTheirAddresses()
    {
        TestHost.Fresh();
        Player(1000);
        Assert.Contains("[sound] volume 0", TestHost.Logged(() => TestHost.Run("click Canvas/AmThanh/Toggle")));
        string o = TestHost.Run("click Canvas/GiongNoi/Toggle", "click Canvas/BaoLoi", "click Canvas/MyAdsApp");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("Open URL: https://feedback.example/form", o);
        Assert.Contains("Open URL: https://play.google.com/store/apps/dev?id=", o);
        Start();
        Assert.Equal(0f, AudioListener.volume);
        // After the restart both toggles read off and the volume is still 0, so both switches
        // persisted.
        Assert.Equal(new[] { "Canvas/AmThanh/Toggle  toggle=off", "Canvas/GiongNoi/Toggle  toggle=off" },
            Commands.Look("Canvas").Where(l => l.Contains("Toggle")));
        Assert.False(Switcher.Get("giong_noi"));
        TestHost.Run("click Canvas/AmThanh/Toggle");
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void StringsAreVietnameseUntilEnglishIsSavedAndReset()
    {
        TestHost.Fresh();
        Player(0);
        TestHost.Run("click Canvas/TaoBan", "click Canvas/PopupTaoBan/Play");
        Assert.Equal("Thông báo", Text("CanvasNoti/BoardNoti(Clone)/Title"));
        ZPlayerPrefs.SetString("language", "english");
        // The language instance is cached, so a saved language takes effect only after
        // ResetNgonNgu.
        Assert.Equal("Thông báo", NgonNguFactory.Instance.Notification);
        NgonNguFactory.ResetNgonNgu();
        TestHost.Run("click Canvas/PopupTaoBan/Play");
        Assert.Equal("Notification", Text("CanvasNoti/BoardNoti(Clone)/Title"));
        // The empty language and a second reset put Vietnamese back for the tests that follow in
        // the same process, since the factory's instance is static.
        ZPlayerPrefs.SetString("language", "");
        NgonNguFactory.ResetNgonNgu();
    }

    [Fact]
    public void RoundSummaryAndCardTopUpReachAnalyticsWithTheirData()
    {
        TestHost.Fresh();
        Player(1000);
        TestHost.Run("click Canvas/TaoBan", "click Canvas/PopupTaoBan/Play", "wait 1.5");
        TestHost.RoundOnAuto();
        long change = PlayTests.Change();
        AnalyticManager.NapTien(50000);
        // NapTien is the last call before this line, so its purchase is the last recorded event.
        RecordedEvent round = Analytics.Events.Single(e => e.Name == "tongKetVanBai"), card = Analytics.Events.Last();
        // The expected values pair up in order with the keys: the round's coin change, 1 for
        // soLanBamTuDong, a win exactly when the change is above zero, three flags false, and the
        // last flag true.
        Assert.Equal(new object[] { change, 1, change > 0, false, false, false, true },
            new[] { "xuNhanDuoc", "soLanBamTuDong", "winGame", "hienThiVideo", "xemVideo", "boQuaLily", "hienThiTrungGian" }.Select(k => round.Data[k]));
        // The round's time lies between 5 s and the simulated time reached so far.
        Assert.InRange((float)round.Data["time"], 5f, Time.time);
        Assert.Equal("napThe", card.Data["productId"]);
        Assert.Equal(50000m, card.Data["amount"]);
        Assert.Equal("VND", card.Data["currency"]);
    }

    [Fact]
    public void ATwoButtonBoardsYesOrNoKeepsTheBoardItsCallbackOpens()
    {
        TestHost.Fresh();
        Player(1000);
        foreach (string button in new[] { "ButtonYes", "ButtonNo" })
        {
            // Each button of the two-button board runs its own callback, which opens a one-button
            // board. Its body tells which button was pressed.
            NotiBoard.OpenNotiChoosen("?", () => NotiBoard.OpenNoti("yes"), () => NotiBoard.OpenNoti("no"));
            TestHost.Run("click CanvasNoti/BoardChoose(Clone)/" + button);
            Assert.Equal(button == "ButtonYes" ? "yes" : "no", Text("CanvasNoti/BoardNoti(Clone)/Body"));
        }
    }

    [Fact]
    public void ASingletonOfThePlaySceneIsFoundAgainAfterLeavingAndReturning()
    {
        TestHost.Fresh();
        Player(1000);
        string[] play = { "click Canvas/TaoBan", "click Canvas/PopupTaoBan/Play", "wait 1.5" };
        TestHost.Run(play);
        // Leaving the table asks for confirmation. ButtonYes confirms, and the wait lets the scene
        // change finish.
        TestHost.Run("click Canvas/ButtonBack", "click CanvasNoti/BoardChoose(Clone)/ButtonYes", "wait 1.5");
        TestHost.Run(play);
        Assert.Equal("Play", SceneManager.GetActiveScene().name);
        // After the Play scene is built a second time, the singleton returns the new scene's
        // StateManager, the same object FindObjectOfType finds.
        Assert.Same(UnityEngine.Object.FindObjectOfType<Phom.StateManager>(), Singleton<Phom.StateManager>.Instance);
    }
}
