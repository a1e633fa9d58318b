// The rules a round of Phỏm rests on (GameRules, Enviroment, TurnManager) and Check.checkValid.
// Cards are numbered 0..51: rank = value / 4 (0 = A ... 12 = K), suit = value % 4 (bích, chuồn, rô, cơ).
using System.Collections.Generic;
using System.Linq;
using Phom;
using Xunit;

public class RulesTests
{
    static List<int> L(params int[] cards) => new List<int>(cards);

    static List<ThongTinNguoiChoi> Players(params long[] coins)
    {
        var list = new List<ThongTinNguoiChoi>();
        foreach (long c in coins) list.Add(new ThongTinNguoiChoi(c, "p" + list.Count, 0));
        return list;
    }

    static readonly ThongSoVanBai Bet100 = new ThongSoVanBai(4, 100, 0);

    /// <summary>Opens Enviroment's protected round state to the tests.</summary>
    class Table : Enviroment
    {
        public Table(int firstTurn) : base(new ThongSoVanBai(4, 100, 0))
        {
            Init();
            _turnManager = new TurnManager(4, firstTurn);
        }
        public Dictionary<int, List<int>> Discards => _danhSachBaiBiLoai;
        public Dictionary<int, int> Ranks => _danhSachXepHang;
        public Dictionary<int, int> TaiLuot => _danhSachLamTaiLuot;
        public void PassDiscards() => ChuyenBai();
        public void Rank(List<int> layDownOrder, params int[] points)
        {
            _thuTuHaBai.AddRange(layDownOrder);
            XepHangVanBaiDiem(L(points));
        }
    }

    [Fact]
    public void MeldsAreFoundByRankBySuitAndAroundTakenCards()
    {
        // 8♦ (30) with 8♠ 8♣ in hand: a meld of one rank.
        Assert.Equal(L(28, 29, 30), Sorted(GameRules.checkPhom(30, L(28, 29, 5, 47), L())));
        // 6♠ (20) with 4♠ 5♠: a run of one suit.
        Assert.Equal(L(12, 16, 20), Sorted(GameRules.checkPhom(20, L(12, 16, 29, 47), L())));
        // Nothing fits: no meld, so the card cannot be taken.
        Assert.Empty(GameRules.checkPhom(30, L(0, 5, 9, 47), L()));
        // A second take must leave the first taken card (8♦) its own meld.
        Assert.Equal(L(12, 16, 20), Sorted(GameRules.checkPhom(20, L(28, 29, 12, 16), L(30))));
        Assert.Empty(GameRules.checkPhom(24, L(28, 29, 20, 47), L(30)));
        // The melds to lay down come from the hand and the taken cards together.
        var melds = GameRules.danhSachPhomHa(L(28, 29, 12, 16, 20, 47), L(30));
        Assert.Equal(2, melds.Count);
        Assert.Contains(melds.Values, m => Sorted(m).SequenceEqual(L(28, 29, 30)));
        Assert.Contains(melds.Values, m => Sorted(m).SequenceEqual(L(12, 16, 20)));
    }

    [Fact]
    public void CardsThatATakenCardNeedsAreLocked()
    {
        Assert.Equal(L(28, 29), Sorted(GameRules.danhSachBaiKhoa(L(30), L(28, 29, 5, 47))));
        Assert.Empty(GameRules.danhSachBaiKhoa(L(), L(28, 29, 5, 47)));
    }

    [Fact]
    public void UWithThreeMeldsAnEmptyHandOrThreeTakenCardsAndUTronWithTenMeldedCards()
    {
        var rules = new GameRules(null);
        Assert.True(GameRules.kiemTraU(L(0, 1, 2, 20, 24, 28, 40, 41, 42)));
        Assert.False(GameRules.kiemTraU(L(0, 1, 2, 20, 24, 28, 40, 41, 47)));
        Assert.True(GameRules.kiemTraU(L(28, 29, 20, 24, 40, 41, 5, 9, 13), L(30, 31, 42)));
        Assert.True(GameRules.KiemTraUGui(L()));
        var tenInMelds = new Dictionary<int, List<int>> { [0] = L(0, 1, 2), [1] = L(20, 24, 28, 32), [2] = L(40, 41, 42) };
        Assert.True(rules.checkUTron(tenInMelds, null, L()));
        tenInMelds[1].RemoveAt(3);
        Assert.False(rules.checkUTron(tenInMelds, null, L()));
    }

    [Fact]
    public void PointsAreTheSumOfRanks()
    {
        Assert.Equal(1 + 2 + 3, GameRules.TinhDiem(L(0, 4, 8)));
        Assert.Equal(13 + 13, GameRules.TinhDiem(L(48, 51)));
        Assert.Equal(0, GameRules.TinhDiem(L()));
    }

    [Fact]
    public void TakingACardCostsTheDiscarderABetPerDiscardCappedByBalances()
    {
        var rules = new GameRules(null);
        var piles = new Dictionary<int, List<int>> { [0] = L(3, 7), [1] = L(), [2] = L(), [3] = L() };
        Assert.Equal(new List<long> { -200, 200, 0, 0 }, rules.TinhXuAnBai(1, piles, 4, Players(1000, 1000, 1000, 1000), Bet100));
        // The discarder has no discard left (the taken one was removed): one bet.
        Assert.Equal(new List<long> { 100, 0, 0, -100 }, rules.TinhXuAnBai(0, piles, 4, Players(1000, 1000, 1000, 1000), Bet100));
        Assert.Equal(new List<long> { -150, 150, 0, 0 }, rules.TinhXuAnBai(1, piles, 4, Players(150, 1000, 1000, 1000), Bet100));
    }

    [Fact]
    public void PointsRankPaysTheWinnerRankMinusOneBetsAndMomPaysFour()
    {
        var rules = new GameRules(null);
        var ranks = new Dictionary<int, int> { [0] = 2, [1] = 1, [2] = 3, [3] = 5 };
        Assert.Equal(new List<long> { -100, 700, -200, -400 }, rules.TinhXuVanBaiDiem(ranks, Players(1000, 1000, 1000, 1000), Bet100));
        Assert.Equal(new List<long> { -100, 350, -200, -50 }, rules.TinhXuVanBaiDiem(ranks, Players(1000, 1000, 1000, 50), Bet100));
    }

    [Fact]
    public void UPaysFiveBetsEachTenForUTronAndDenBaiMakesOneSeatPayAll()
    {
        var rules = new GameRules(null);
        Assert.Equal(new List<long> { 1500, -500, -500, -500 }, rules.TinhXuVanBaiU(0, 0, -1, Players(5000, 5000, 5000, 5000), Bet100));
        Assert.Equal(new List<long> { -1000, 3000, -1000, -1000 }, rules.TinhXuVanBaiU(1, 10, -1, Players(5000, 5000, 5000, 5000), Bet100));
        Assert.Equal(new List<long> { 1500, 0, 0, -1500 }, rules.TinhXuVanBaiU(0, 0, 3, Players(5000, 5000, 5000, 5000), Bet100));
        // Đền bài: three cards taken by the winner make the seat before them pay.
        Assert.Equal(3, rules.DenBai(3, Bet100, 0));
        Assert.Equal(-1, rules.DenBai(2, Bet100, 0));
    }

    [Fact]
    public void LowerPointsRankFirstTiesGoByLayDownOrderAndMomStays()
    {
        var table = new Table(0);
        table.Rank(L(2, 0, 1, 3), 10, 20, 10, 30);
        Assert.Equal(new Dictionary<int, int> { [2] = 1, [0] = 2, [1] = 3, [3] = 4 }, table.Ranks);

        table = new Table(0);
        table.Ranks[3] = 5;
        table.Rank(L(0, 1, 2, 3), 12, 8, 20, 4);
        Assert.Equal(5, table.Ranks[3]);
        Assert.Equal(1, table.Ranks[1]);
        Assert.Equal(2, table.Ranks[0]);
        Assert.Equal(3, table.Ranks[2]);
    }

    [Fact]
    public void AfterATakeTheDiscardPilesAreEvenedOutAndTaiLuotIsMarked()
    {
        // Seat 2 took from seat 1; seat 3 (next) has discarded more than seats 1 and 2.
        var table = new Table(2);
        table.Discards[0] = L(1, 2, 3, 4); table.Discards[1] = L(5, 6, 7); table.Discards[2] = L(8, 9, 10); table.Discards[3] = L(11, 12, 13, 14);
        table.PassDiscards();
        Assert.Equal(L(5, 6, 7, 14), table.Discards[1]);
        Assert.Equal(L(11, 12, 13), table.Discards[3]);
        Assert.Equal(2, table.TaiLuot[3]);
        // Seat 0 (before the one taken from) is ahead: its last card goes on.
        table = new Table(2);
        table.Discards[0] = L(1, 2); table.Discards[1] = L(5); table.Discards[2] = L(8); table.Discards[3] = L(11);
        table.PassDiscards();
        Assert.Equal(L(5, 2), table.Discards[1]);
        Assert.Equal(L(1), table.Discards[0]);
        // The round ends when everyone has discarded four; four lay-downs make "Tái lượt".
        Assert.False(GameRules.CheckKetThuc(table.Discards));
        Assert.True(GameRules.CheckTaiLuot(L(0, 1, 2, 3)));
        Assert.False(GameRules.CheckTaiLuot(L(0, 1, 2)));
    }

    [Fact]
    public void CheckValidGivesACodePerCombination()
    {
        var check = new Check();
        int Code(params int[] cards) => check.checkValid(new System.Collections.ArrayList(cards), cards.Length);
        Assert.Equal(1, Code(17));
        Assert.Equal(2, Code(4, 6));
        Assert.Equal(0, Code(4, 8));
        Assert.Equal(3, Code(8, 9, 11));
        Assert.Equal(4, Code(8, 9, 10, 11));
        Assert.Equal(5, Code(0, 5, 9));
        Assert.Equal(7, Code(12, 16, 21, 27, 30));
        Assert.Equal(15, Code(0, 1, 4, 5, 8, 9));
        Assert.Equal(0, Code(40, 44, 48));
        Assert.Equal(0, Code(0, 5, 17));
    }

    static List<int> Sorted(List<int> l)
    {
        var s = new List<int>(l);
        s.Sort();
        return s;
    }

    /// <summary>Deals the given hands (seat 0 first) and opens the round's ranks to the tests.</summary>
    class Dealt : Enviroment
    {
        readonly List<int>[] _hands;
        public Dealt(params List<int>[] hands) : base(new ThongSoVanBai(4, 100, 0))
        {
            _hands = hands;
            _nguoiChoiDauTien = 0;
            GetThongTinNguoiChoi.AddRange(Players(1000, 1000, 1000, 1000));
        }
        protected override void ChiaBai()
        {
            for (int i = 0; i < 4; i++) _danhSachBaiHienTai[i].AddRange(_hands[i]);
        }
        public Dictionary<int, int> Ranks => _danhSachXepHang;
    }

    [Fact]
    public void ADealtWinIsRankedAndPaidToTheSeatDealtIt()
    {
        // Seat 2 is dealt three melds (K K K, 5 6 7 of hearts, 2 2 2) while seat 0 has the turn.
        var table = new Dealt(L(0, 5, 10, 15, 20, 25, 30, 35, 40, 45), L(1, 9, 14, 16, 29, 34, 39, 41, 46),
            L(48, 50, 51, 19, 23, 27, 4, 6, 7), L(2, 3, 8, 13, 18, 24, 33, 38, 43));
        var round = table.DanhBai();
        while (round.MoveNext()) { }
        Assert.Equal(new Dictionary<int, int> { [0] = 6, [1] = 6, [2] = 0, [3] = 6 }, table.Ranks);
        Assert.Equal(new long[] { 500, 500, 2500, 500 }, table.GetThongTinNguoiChoi.Select(p => (long)p.SoXu));
    }

    [Fact]
    public void EqualScoresRankByLayDownOrderWhenAllFourTieOrAllAreMom()
    {
        var table = new Table(0);
        table.Rank(L(2, 0, 1, 3), 10, 10, 10, 10);
        Assert.Equal(new Dictionary<int, int> { [2] = 1, [0] = 2, [1] = 3, [3] = 4 }, table.Ranks);
        table = new Table(0);
        table.Ranks[3] = 5;
        table.Rank(L(2, 0, 1, 3), 10, 10, 10, 10);
        Assert.Equal(new Dictionary<int, int> { [2] = 1, [0] = 2, [1] = 3, [3] = 5 }, table.Ranks);
        // Nobody laid down a meld (all Mom): ties go by each seat's place in the lay-down order.
        Table AllMom() { var t = new Table(0); for (int i = 0; i < 4; i++) t.Ranks[i] = 5; return t; }
        table = AllMom();
        table.Rank(L(1, 2, 3, 0), 10, 10, 20, 30);
        Assert.Equal(new Dictionary<int, int> { [1] = 1, [0] = 2, [2] = 3, [3] = 4 }, table.Ranks);
        table = AllMom();
        table.Rank(L(2, 0, 1, 3), 10, 10, 10, 30);
        Assert.Equal(new Dictionary<int, int> { [2] = 1, [0] = 2, [1] = 3, [3] = 4 }, table.Ranks);
    }

    [Fact]
    public void TakenCardsWithoutAMeldAndRanksAboveTheHandSizeDoNotThrow()
    {
        // Two taken cards (8♦ 8♥) with no 8 or run around them in hand: no melds, so no win.
        Assert.False(GameRules.kiemTraU(L(0, 5, 9, 47), L(30, 31)));
        // 6♠ (rank 5) against a three-card hand: the sixes are found by value, not by rank as index.
        Assert.Empty(new GameRules(null).checkPhomNgangNew(20, L(21, 22, 47), L()));
    }
}
