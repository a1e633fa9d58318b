// The Play scene as the host builds it, played through its buttons and cards.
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
using Object = UnityEngine.Object;

/// <summary>
/// Each test loads the Play scene through Start with a fixed random seed, plays it by hand or on
/// auto through clicks and simulated waits, and reads private game state through TestHost.Field.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Both Public and NonPublic are included, so SetStatic can reach a static field of either
    /// visibility.
    /// </summary>
    const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;

    /// <summary>
    /// GetField returns null for a name it does not find, so a wrong name fails here with a
    /// NullReferenceException.
    /// </summary>
    static void SetStatic(Type t, string name, object value) => t.GetField(name, Static).SetValue(null, value);

    /// <summary>A fresh world, a player with these coins at this bet, and the Play scene loaded.</summary>
    static void Start(int seed, long xu = 20000, long bet = 500, int promote = 0)
    {
        TestHost.Fresh();
        // Seeding UnityEngine.Random before the scene loads makes the same seed deal the same
        // round.
        UnityEngine.Random.InitState(seed);
        // The cached player list, first-player index, promo-video flags, video flag and notice
        // board are static, so they are reset here, before the load, rather than left from an
        // earlier test.
        SetStatic(typeof(RealPlay), "_playerInfos", null);
        SetStatic(typeof(Phom.Enviroment), "_nguoiChoiDauTien", 0);
        SetStatic(typeof(VideoPromoteManager), "isDone", true);
        SetStatic(typeof(VideoPromoteManager), "isFillingVideo", false);
        SetStatic(typeof(AdVideoManager), "_watchingVideo", false);
        NotiBoard.notiBoard = null;
        AudioSource.PlayLog.Clear();
        ZPlayerPrefs.SetLong("playerXu", xu);
        ZPlayerPrefs.SetLong("moneyBet", bet);
        ZPlayerPrefs.SetString("playerName", "An");
        TestHost.Load("Play");
        // Voices start on. ComputerPlayersShowStickersAndSpeakUnlessTheVoiceIsOff turns them off
        // for its second round and back on at its end.
        Switcher.Set("giong_noi", true);
        VideoPromoteManager video = Object.FindObjectOfType<VideoPromoteManager>();
        // Both promo probabilities take the promote argument. The promo test passes 100 and waits
        // for the video.
        video.probalityDouble = video.probalityLose = promote;
    }

    static GameObject Find(string path) => Commands.Find(path);
    /// <summary>
    /// A missing object gives null through the null-conditional, so callers can test a label that
    /// is not shown.
    /// </summary>
    static string Text(string path) => Find(path)?.GetComponent<Text>().text;
    /// <summary>
    /// RealPlay's static _playerInfos is the seat list that Start nulls before loading. Its SoXu
    /// values are the table's coins.
    /// </summary>
    static List<ThongTinNguoiChoi> Table => TestHost.Field<List<ThongTinNguoiChoi>>(typeof(RealPlay), "_playerInfos");
    /// <summary>
    /// This gives the newest fade message, or null when there is none. Tests compare it with a
    /// message right after an action.
    /// </summary>
    static string LastFade() => Find("CanvasOverLay/ContainFadeText").transform.Cast<Transform>().Select(t => t.GetComponent<Text>().text).LastOrDefault();
    // The notice board's texts in slot order (title, body, ...) and its buttons by name, wherever they sit in the board.
    static string Notice(int slot) => Find("CanvasNoti").GetComponentsInChildren<Text>()[slot].text;
    /// <summary>
    /// Only the first button with that name is taken, and its path is turned into a click command.
    /// </summary>
    static string Press(string button) => "click " + Commands.PathOf(Find("CanvasNoti").GetComponentsInChildren<Button>().First(b => b.name == button).gameObject);
    /// <summary>
    /// The round counts as over once the replay button ButtonChoiLai exists.
    /// </summary>
    static bool Over() => Find("Canvas/ButtonChoiLai") != null;
    /// <summary>
    /// Of the avatar's Money lines, this skips signed changes ("+" or "-") and "0", leaving the
    /// rank label such as "NHẤT". It gives null when no such line exists.
    /// </summary>
    static string Rank(int seat) => Commands.Look("Canvas/Player" + seat + "/Avatar").FirstOrDefault(l => l.Contains("Money") && !l.Contains("\"+") && !l.Contains("\"-") && !l.Contains("\"0\""));

    static void WaitUntil(Func<bool> done, float seconds = 300)
    {
        // The condition is polled every 0.5 seconds of simulated time, so a limit of 10 allows 20
        // polls. It is checked once more after the loop so the failure reads "timed out".
        for (float t = 0; !done() && t < seconds; t += 0.5f) Engine.Wait(0.5f);
        Assert.True(done(), "timed out");
    }

    /// <summary>Plays seat 0 by hand until the round ends; returns what happened.</summary>
    static List<string> PlayRoundByHand()
    {
        var seen = new List<string>();
        while (!Over())
        {
            // When Player0 has no Border, or when a step did nothing, half a second passes.
            // Time.time beyond 600 fails the test instead of looping forever.
            if (Find("Canvas/Player0/Avatar/Border") == null || !PlayOneStep(seen)) Engine.Wait(0.5f);
            Assert.True(Time.time < 600, "round did not end");
        }
        return seen;
    }

    /// <summary>
    /// This holds the card whose take offer was declined, so that a later turn can tap it. It is
    /// set only on the step that records "decline".
    /// </summary>
    static GameObject declined;

    static bool PlayOneStep(List<string> seen)
    {
        // HandAnimate under the deck marks the draw phase. The step then either takes a table card
        // carrying its own HandAnimate or draws from the deck.
        if (Find("Canvas/Deck/HandAnimate(Clone)") != null)
        {
            GameObject takeable = Enumerable.Range(0, 4).SelectMany(i => Commands.Children(Find("Canvas/Table" + i)))
                .FirstOrDefault(c => c.transform.Find("HandAnimate(Clone)") != null);
            // After a first take, one offer is declined; its card, tapped on a later turn, takes nothing.
            if (takeable != null && seen.Contains("take") && !seen.Contains("decline")) { declined = takeable; seen.Add("decline"); takeable = null; }
            else if (takeable == null && seen.Contains("decline") && !seen.Contains("old offer"))
            {
                // The declined card is tapped. If the hand keeps its size and the deck still
                // animates, the old offer took nothing.
                int n = Hand().Count;
                TestHost.Run("click " + Commands.PathOf(declined), "wait 1");
                if (Hand().Count == n && Find("Canvas/Deck/HandAnimate(Clone)") != null) seen.Add("old offer");
            }
            TestHost.Run("click " + (takeable != null ? Commands.PathOf(takeable) : "Canvas/Deck"), "wait 1");
            // A draw from the deck ends the step. A take goes on to tap the taken card again,
            // which should bring the BaiDaAn refusal.
            if (takeable == null) return true;
            seen.Add("take");
            TestHost.Run("click " + Commands.PathOf(takeable));
            if (LastFade() == NgonNguFactory.Instance.FadeText_BaiDaAn) seen.Add("taken card refused");
            return true;
        }
        // The label is read before the existence check. Text returns null for a missing button,
        // and the check below returns false in that case.
        string label = Text("Canvas/ButtonDanh/Text");
        if (Find("Canvas/ButtonDanh") == null) return false;
        if (label != "Đánh")
        {
            // Of two or more suggested melds the last is lowered: exactly the chosen cards are laid down.
            GameObjectManager view = Object.FindObjectOfType<GameObjectManager>();
            List<int> raised = view.DsBaiHaNguoiChoi;
            // The Where clause ignores its card, so it keeps either all or none of the last three
            // raised cards. With 6 or more raised under "Hạ", the last 3 are lowered (9 raised: 3
            // lowered); with 5 raised, none are.
            List<GameObject> lowered = raised.Skip(raised.Count - 3).Where(c => label == "Hạ" && raised.Count >= 6)
                .Select(c => TestHost.Field<List<GameObject>>(view, "_boBaiObj")[c]).ToList();
            foreach (GameObject card in lowered) TestHost.Run("click " + Commands.PathOf(card));
            // chosen is read after the lowering clicks. It is compared with seat 0's laid melds in
            // _danhSachPhomHa, flattened and sorted.
            List<int> chosen = raised.OrderBy(c => c).ToList();
            TestHost.Run("click Canvas/ButtonDanh", "wait 1");
            if (lowered.Count > 0 && TestHost.Field<Dictionary<int, List<int>>[]>(Env(), "_danhSachPhomHa")[0].Values.SelectMany(m => m).OrderBy(c => c).SequenceEqual(chosen))
                seen.Add("chosen lay-down");
            seen.Add(label);
            return true;
        }
        // Pressing the discard button with no card selected is tried once per round and is
        // expected to bring the ChonQuanBai fade.
        if (!seen.Contains("no card"))
        {
            TestHost.Run("click Canvas/ButtonDanh");
            if (LastFade() == NgonNguFactory.Instance.FadeText_ChonQuanBai) seen.Add("no card");
        }
        // Cards are tried from the right. Once a card's parent is no longer Player0 it was
        // discarded. Otherwise a BaiDaAnPhom fade marks a card locked in a meld, and a second tap
        // deselects it.
        foreach (GameObject card in Commands.Children(Find("Canvas/Player0")).Where(g => g.name == "LaBai(Clone)").Reverse().ToList())
        {
            int before = Find("CanvasOverLay/ContainFadeText").transform.Cast<Transform>().Count();
            TestHost.Run("click " + Commands.PathOf(card), "click Canvas/ButtonDanh");
            if (card.transform.parent.name != "Player0") { seen.Add("discard"); break; }
            if (LastFade() == NgonNguFactory.Instance.FadeText_BaiDaAnPhom) seen.Add("locked card refused");
            TestHost.Run("click " + Commands.PathOf(card));
        }
        TestHost.Run("wait 1");
        return true;
    }

    [Fact]
    public void ARoundPlayedByHandEndsWithRanksAndSavedCoins()
    {
        Start(seed: 277);
        long start = ZPlayerPrefs.GetLong("playerXu");
        // The table's total coins are recorded so the end of the test can check that the round
        // only moved coins between seats.
        long tableCoins = Table.Sum(p => p.SoXu);
        Assert.Equal(10, Commands.Children(Find("Canvas/Player0")).Count(g => g.name == "LaBai(Clone)"));

        List<string> seen = PlayRoundByHand();
        Engine.Wait(5);

        Assert.Contains("no card", seen);
        Assert.Contains("discard", seen);
        Assert.Contains("take", seen);
        Assert.Contains("taken card refused", seen);
        Assert.Contains("old offer", seen);
        Assert.Contains("chosen lay-down", seen);
        Assert.Contains("Hạ", seen);
        string[] ranks = { "NHẤT", "NHÌ", "BA", "BÉT", "MÓM", "Ù", "Ù TRÒN", "ĐỀN BÀI" };
        // Each of the four seats must show one of these rank labels on its avatar.
        for (int i = 0; i < 4; i++) Assert.Contains(ranks, r => Rank(i)?.Contains("\"" + r + "\"") == true);
        Assert.NotEqual(start, ZPlayerPrefs.GetLong("playerXu"));
        // Seat 0's shown coins must match the saved value formatted by Util.MoneyToString.
        Assert.Equal(Util.MoneyToString(ZPlayerPrefs.GetLong("playerXu")), Text("Canvas/Player0/Avatar/Xu"));
        Assert.Equal(Util.MoneyToString(Table[2].SoXu), Text("Canvas/Player2/Avatar/Xu"));
        Assert.Equal(tableCoins, Table.Sum(p => p.SoXu));
    }

    /// <summary>
    /// The hand is read as sprite names, in child order.
    /// </summary>
    static List<string> Hand() => Commands.Children(Find("Canvas/Player0")).Where(g => g.name == "LaBai(Clone)").Select(g => g.GetComponent<Image>().sprite.name).ToList();

    [Fact]
    public void SortAutoPlayReplayBackAndEscape()
    {
        Start(seed: 7);
        Engine.Wait(2);
        List<string> hand = Hand();
        // The dealt hand is expected in ordinal name order. ButtonXepBai then switches _loaiXepBai
        // to Phom.
        Assert.Equal(hand.OrderBy(n => n, StringComparer.Ordinal), hand);
        TestHost.Run("click Canvas/ButtonXepBai", "wait 1");
        Assert.Equal("Phom", TestHost.Field<object>(Object.FindObjectOfType<RealPlay>(), "_loaiXepBai").ToString());

        TestHost.Run("click Canvas/ToggleAuto");
        Assert.Equal(NgonNguFactory.Instance.FadeText_BatTuDong, LastFade());
        WaitUntil(Over);

        // Replay at the same table; a computer player who cannot cover the bet is replaced.
        string[] names = Table.Select(p => p.Ten).ToArray();
        // ThemXu with minus its own coins leaves seat 1 at 0, below the 500 bet.
        Table[1].ThemXu(-Table[1].SoXu);
        TestHost.Run("click Canvas/ButtonChoiLai", "wait 2");
        Assert.Contains(names[1] + " đã thua sạch Xu", Notice(1));
        Assert.NotEqual(names[1], Text("Canvas/Player1/Avatar/Name"));
        Assert.Equal(names[2], Text("Canvas/Player2/Avatar/Name"));
        Assert.True(Table[1].SoXu >= 500);

        // Too few coins to replay: the notice, then the make-money popup.
        TestHost.Run(Press("ButtonOk"), "click Canvas/ToggleAuto");
        WaitUntil(Over);
        // 100 coins is below the 500 bet set by Start, so replay is refused and the hetXu
        // analytics event is recorded.
        ZPlayerPrefs.SetLong("playerXu", 100);
        TestHost.Run("click Canvas/ButtonChoiLai", "wait 2");
        Assert.StartsWith("Bạn không đủ Xu để chơi lại", Notice(1));
        Assert.Contains(Analytics.Events, e => e.Name == "hetXu");
        TestHost.Run(Press("ButtonOk"));
        Assert.NotNull(Find("Canvas/PopupThemXu"));
        // The popup opens inside the Play scene without a scene change.
        Assert.Equal("Play", SceneManager.GetActiveScene().name);

        // Escape asks about leaving the round. No, then the back button, asks a second question.
        // Yes returns to MenuStart without requesting an application quit.
        TestHost.Run("key Escape");
        Assert.Equal("Bạn muốn thoát ván bài?", Notice(1));
        TestHost.Run(Press("ButtonNo"), "click Canvas/ButtonBack");
        Assert.Equal("Bạn thật sự muốn thoát?", Notice(1));
        TestHost.Run(Press("ButtonYes"), "wait 2");
        Assert.Equal("MenuStart", SceneManager.GetActiveScene().name);
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void AfterARoundTheLoadingNoticeTheInterstitialTheLevelChangeAndReplay()
    {
        Start(seed: 8);
        // Level 0 is stored while 20000 coins already sit at level 2 (MoneyToLevel(20000) is 2),
        // so the level check after the round finds a rise.
        PlayerPrefs.SetInt("level", 0);
        TestHost.Run("click Canvas/ToggleAuto");
        WaitUntil(() => Find("Canvas/Player0/Avatar/FlareWin(Clone)") != null || Find("Canvas/Player0/Avatar/FlareLose(Clone)") != null);
        // After seat 0's win or lose flare, the loading notice must appear within 10 seconds. The
        // replay button stays hidden until the interstitial and the level notice have passed.
        WaitUntil(() => Find("CanvasNoti/BoardLoading(Clone)") != null, 10);
        Assert.Equal("Xin vui lòng chờ giây lát...", Notice(0));
        Assert.Null(Find("Canvas/ButtonChoiLai"));
        string shown = TestHost.Run("wait 2");
        Assert.Contains("[ad] interstitial shown", shown);
        Assert.Contains(NgonNguFactory.Instance.LevelUp, Notice(1));
        Assert.NotNull(Find("Levelup(Clone)"));
        TestHost.Run("wait 1");
        Assert.NotNull(Find("Canvas/ButtonChoiLai"));
    }

    static EnviromentReal Env() => TestHost.Field<EnviromentReal>(Object.FindObjectOfType<RealPlay>(), "_enviroment");
    /// <summary>
    /// This is seat 0's coin change for the round, cast from ObscuredLong. A negative value is a
    /// loss.
    /// </summary>
    internal static long Change() => (long)TestHost.Field<List<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong>>(Env(), "soXuThayDoi")[0];

    [Fact]
    public void ThePromoVideoCancelsALossOrDoublesAWinAndLilySkipsIt()
    {
        Start(seed: 3, promote: 100);
        TestHost.Run("click Canvas/ToggleAuto");
        WaitUntil(() => Find("Canvas/VideoPromote(Clone)") != null);
        long before = ZPlayerPrefs.GetLong("playerXu"), change = Change();
        // A loss is offered Exempt and a win DoubleReward.
        Assert.Equal(change < 0 ? NgonNguFactory.Instance.Exempt : NgonNguFactory.Instance.DoubleReward, Text("Canvas/VideoPromote(Clone)/Text"));
        Assert.Equal(NgonNguFactory.Instance.SkipLily, Text("Canvas/GuidePlay/Lily/Chat/Text"));
        Engine.Wait(3);
        Assert.Null(Find("Canvas/ButtonChoiLai"));
        // The coins stay at their earlier value while the offer is up, so the round's result has
        // not been applied yet.
        Assert.Equal(before, ZPlayerPrefs.GetLong("playerXu"));
        string shown = TestHost.Run("click Canvas/VideoPromote(Clone)", "wait 3");
        Assert.Contains("video shown", shown);
        Assert.DoesNotContain("interstitial", shown);
        // Watching cancels a loss, leaving before. A win pays double: a change of 500 gives before
        // + 1000.
        Assert.Equal(change < 0 ? before : before + 2 * change, ZPlayerPrefs.GetLong("playerXu"));
        Assert.Null(Find("Canvas/VideoPromote(Clone)"));
        Assert.NotNull(Find("Canvas/ButtonChoiLai"));

        // Up to three more rounds are played until the offer appears. Both probabilities are set
        // to 100 again on the scene's manager after each replay.
        for (int round = 0; round < 3 && Find("Canvas/VideoPromote(Clone)") == null; round++)
        {
            TestHost.Run("click Canvas/ButtonChoiLai", "wait 2", "click Canvas/ToggleAuto");
            Object.FindObjectOfType<VideoPromoteManager>().probalityDouble = Object.FindObjectOfType<VideoPromoteManager>().probalityLose = 100;
            WaitUntil(() => Find("Canvas/VideoPromote(Clone)") != null || Over());
        }
        before = ZPlayerPrefs.GetLong("playerXu");
        change = Change();
        // PlaySoundClick is expected to play the TikTok clip. Tapping Lily then stops it, removes
        // the offer and applies the plain change once (before + change).
        AudioSource tick = Manager.Audio.Instance.audioSource;
        Manager.Audio.Instance.PlaySoundClick();
        Assert.True(tick.isPlaying && tick.clip.name == "TikTok");
        TestHost.Run("click Canvas/GuidePlay/Lily", "wait 3");
        Assert.False(tick.isPlaying);
        Assert.Null(Find("Canvas/VideoPromote(Clone)"));
        Assert.Equal(before + change, ZPlayerPrefs.GetLong("playerXu"));
        Assert.NotNull(Find("Canvas/ButtonChoiLai"));
    }

    /// <summary>
    /// These clip names count as computer-player speech when found in AudioSource.PlayLog.
    /// </summary>
    static readonly string[] Voices = { "BiChat", "ChatBai", "Cuoi", "NguNguoi", "UiGioiCuoi", "NghiLau", "Lao" };

    /// <summary>Plays a round on auto; returns the stickers seen on the emotion images.</summary>
    static HashSet<string> AutoRoundStickers()
    {
        var stickers = new HashSet<string>();
        TestHost.Run("click Canvas/ToggleAuto");
        while (!Over())
        {
            // Seats 1 to 3 are polled every half second, and each sprite name shown in an Emotion
            // image is collected. Time.time beyond 900 fails the test.
            for (int i = 1; i < 4; i++)
                if (Find("Canvas/Player" + i + "/Emotion") != null) stickers.Add(Find("Canvas/Player" + i + "/Emotion").GetComponent<Image>().sprite.name);
            Engine.Wait(0.5f);
            Assert.True(Time.time < 900, "round did not end");
        }
        return stickers;
    }

    [Fact]
    public void ComputerPlayersShowStickersAndSpeakUnlessTheVoiceIsOff()
    {
        Start(seed: 9);
        Assert.NotEmpty(AutoRoundStickers());
        // Voices.Contains serves as the predicate over the play log's entries.
        Assert.Contains(AudioSource.PlayLog, Voices.Contains);

        Switcher.Set("giong_noi", false);
        AudioSource.PlayLog.Clear();
        TestHost.Run("click Canvas/ButtonChoiLai", "wait 2");
        Assert.NotEmpty(AutoRoundStickers());
        // With giong_noi off, stickers still appear, but none of the voice clips plays.
        Assert.DoesNotContain(AudioSource.PlayLog, Voices.Contains);
        Switcher.Set("giong_noi", true);
    }

    [Fact]
    public void ACardPassedOnIsHandledOnce()
    {
        Start(seed: 3);
        // The "Chuyen bai!" log shows that a card was passed on. No discard pile in _dsBaiDaDanh
        // may then hold the same object twice.
        Assert.Contains("Chuyen bai!", TestHost.Logged(TestHost.RoundOnAuto));
        var piles = TestHost.Field<Dictionary<int, List<GameObject>>>(Object.FindObjectOfType<GameObjectManager>(), "_dsBaiDaDanh");
        Assert.All(piles.Values, pile => Assert.Equal(pile.Distinct().Count(), pile.Count));
    }

    [Fact]
    public void ADealtWinIsRankedAndPaidToTheSeatDealtIt()
    {
        Const.ThoiGianChiaBai = 0.1f;
        // The deal time is 0.1 only while Start runs, so the hands can still be edited during the
        // deal. The finally block restores 0 even if Start throws.
        try { Start(seed: 3); } finally { Const.ThoiGianChiaBai = 0f; }
        // During the deal, seat 2 is given three melds (K K K, 5 6 7 of hearts, 2 2 2) by swapping cards.
        var hands = TestHost.Field<Dictionary<int, List<int>>>(Env(), "_danhSachBaiHienTai");
        var win = new List<int> { 48, 50, 51, 19, 23, 27, 4, 6, 7 };
        // For each winning card that seat 2 lacks, seat 2's first non-winning card goes to the
        // owner at the same index, so every hand keeps its size.
        foreach (int card in win.Where(c => !hands[2].Contains(c)).ToList())
        {
            var owner = hands.Values.FirstOrDefault(h => h.Contains(card));
            int i = hands[2].FindIndex(c => !win.Contains(c));
            if (owner != null) owner[owner.IndexOf(card)] = hands[2][i];
            hands[2][i] = card;
        }
        WaitUntil(Over);
        // Seat 2 must be ranked 0 and its coin change must be positive.
        Assert.Equal(0, TestHost.Field<Dictionary<int, int>>(Env(), "_danhSachXepHang")[2]);
        Assert.True(TestHost.Field<List<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong>>(Env(), "soXuThayDoi")[2] > 0);
    }

    [Fact]
    public void EscapeConfirmedInAMatchReturnsToTheMenu()
    {
        Start(seed: 7);
        TestHost.Run("key Escape");
        TestHost.Run(Press("ButtonYes"), "wait 2");
        Assert.Equal("MenuStart", SceneManager.GetActiveScene().name);
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void LilysTapRunsOnlyTheLatestGuideCallback()
    {
        Start(seed: 8);
        int first = 0, second = 0;
        // The second ShowGuide replaces the first callback, so one tap on Lily runs only the
        // second, giving (0, 1).
        GuidePlay.Instance.ShowGuide("a", () => first++);
        GuidePlay.Instance.ShowGuide("b", () => second++);
        TestHost.Run("click Canvas/GuidePlay/Lily");
        Assert.Equal((0, 1), (first, second));
    }
}
