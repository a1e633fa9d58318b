/*
 * Runs one live round of Phom as a Unity coroutine on top of Phom.Enviroment and reports its steps
 * to listeners through C# events. Seat 0 is the local player. On seat 0's turn with auto off, the
 * coroutine waits on fields that HanhDong, HanhDongDanh, SetDsBaiGui and SetDsBaiHa fill in. Other
 * seats, and seat 0 in auto mode, are played by _danhSachAI after a randomized delay. Overrides
 * call the base version first and then raise the matching event. Coin changes pass through
 * ThayDoiXu, which stores seat 0's change with ZPlayerPrefs before notifying.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using AILab;
using Phom;

public class EnviromentReal : Phom.Enviroment
{
    /// <summary>
    /// Each event has its own delegate type with the sender/EventArgs signature; listeners get the
    /// concrete args class built where that event is raised.
    /// </summary>
    public delegate void ChiaBaiEventHandler(object sender, System.EventArgs e);
    public delegate void DuocAnEventHandler(object sender, System.EventArgs e);
    public delegate void AnEventHandler(object sender, System.EventArgs e);
    public delegate void ThayDoiXuEventHandler(object sender, System.EventArgs e);
    public delegate void BocBaiEventHandler(object sender, System.EventArgs e);
    public delegate void DanhBaiEventHandler(object sender, System.EventArgs e);
    public delegate void ChuyenBaiEventHandler(object sender, System.EventArgs e);
    public delegate void GuiBaiEventHandler(object sender, System.EventArgs e);
    public delegate void GoiYGuiBaiEventHandler(object sender, System.EventArgs e);
    public delegate void HaPhomEventHandler(object sender, System.EventArgs e);
    public delegate void DoiLuotEventHandler(object sender, System.EventArgs e);
    public delegate void TaiLuotEventHandler(object sender, System.EventArgs e);
    public delegate void KetThucEventHandler(object sender, System.EventArgs e);
    public delegate void ChoNguoiChoiEventHandler(object sender, System.EventArgs e);
    public delegate void NguoiChoiBatDauEventHandler(object sender, System.EventArgs e);
    public delegate void DuoiNguoiChoiEventHandler(object sender, System.EventArgs e);

    /// <summary>
    /// When true, seat 0 is played by its AI. Every WaitUntil for seat 0 also ends as soon as this
    /// turns true, so switching auto on during a wait hands the pending choice to the AI branch.
    /// </summary>
    private bool _thayNguoiChoi0BangAI = false;
    /// <summary>
    /// Answer for the draw/take, lay-down and lay-off steps. It is reset to ActionHit.Null before
    /// each wait, so any other value means the human has answered.
    /// </summary>
    private ActionHit _hanhDongNguoiChoi;
    /// <summary>
    /// Card seat 0 will discard; int.MinValue means not chosen yet and is set again before each
    /// discard wait.
    /// </summary>
    private int _quanBaiNguoiChoiDanh = int.MinValue;
    /// <summary>
    /// Cards seat 0 chose to lay off. Only SetDsBaiGui fills it, and only after the rules accept
    /// the choice.
    /// </summary>
    private List<int> _dsGuiBaiNguoiChoi = new List<int>();
    /// <summary>
    /// Cards seat 0 chose to lay down, without the cards it took; filled by SetDsBaiHa.
    /// </summary>
    private List<int> _dsHaPhomNguoiChoi = new List<int>();

    /// <summary>
    /// Uses the base default constructor, so only the AI wait time and Play mode are set here.
    /// </summary>
    public EnviromentReal()
    {
        _timeWaitToHit = Const.ThoiGianChoAI;
        _enviromentType = EnviromentType.Play;
    }

    /// <summary>
    /// Keeps the order of nc, so nc[0] becomes seat 0, the local player.
    /// </summary>
    public EnviromentReal(ThongSoVanBai t, List<ThongTinNguoiChoi> nc) : base(t)
    {
        foreach (ThongTinNguoiChoi item in nc)
        {
            _thongTinNguoiChoi.Add(item);
        }
        _timeWaitToHit = Const.ThoiGianChoAI;
        _enviromentType = EnviromentType.Play;
    }

    #region Chiabai

    /// <summary>
    /// Sets the round state to BatDau and calls Init before dealing; ChiaBai raises ChiaBaiHandler
    /// once per seat.
    /// </summary>
    protected virtual void BatDauVanBai()
    {
        _trangThaiVanBai = VanBaiState.BatDau;
        Init();
        ChiaBai();
        // From here on it only logs each 3-element combination of a fixed five-number list, one
        // space-separated line each; game state is not touched.
        List<int> listInt = new List<int>();
        listInt.Add(1); listInt.Add(5); listInt.Add(52); listInt.Add(12); listInt.Add(10);
        List<List<int>> tohops = GameRules.Combinations(listInt, 3);
        string s = string.Empty;
        foreach (var item in tohops)
        {
            foreach (int i in item)
            {
                s += i + " ";
            }
            Debug.Log(s);
            s = string.Empty;
        }
    }

    /// <summary>
    /// Plays a whole round. It deals, waits out the deal, and checks for an instant win. Then each
    /// loop pass is one turn: optional draw or take, win check, discard, possible lay-down and
    /// lay-off, end checks, next turn. The loop ends only at a break after a win or end-of-round
    /// check.
    /// </summary>
    public override IEnumerator DanhBai()
    {
        BatDauVanBai();
        // Wait is ThoiGianChiaBai × players × 12, e.g. 0.1 s × 4 × 12 = 4.8 s.
        yield return new WaitForSeconds(Const.ThoiGianChiaBai * _thongSoVanBai.SoNguoiChoi * 12f);
        // The first seat whose dealt hand passes kiemTraU wins at once. _turnManager is rebuilt to
        // start at that seat before the round ends.
        for (var p = 0; p < _thongSoVanBai.SoNguoiChoi; p++)
        {
            if (GameRules.kiemTraU(_danhSachBaiHienTai[p]))
            {
                _turnManager = new TurnManager(_thongSoVanBai.SoNguoiChoi, p);
                KetThucVanBaiU();
                yield break;
            }
        }
        int current = _turnManager.GetCurrentTurn();
        NguoiChoiBatDau(current);
        while (true)
        {
            // Draws the AI delay uniformly from half to 1.5 times the base, e.g. a base of 2 s
            // gives 1–3 s. With a base of 0 the previous value is kept.
            if (Const.ThoiGianChoAI != 0)
            {
                _timeWaitToHit = UnityEngine.Random.Range(Const.ThoiGianChoAI / 2f, Const.ThoiGianChoAI * 1.5f);
            }
            // Only notifies listeners; the turn itself continues as usual.
            if (GameRules.CheckTaiLuot(_thuTuHaBai))
            {
                TaiLuotNguoiChoi(current);
            }
            List<ActionHit> actionsAvailable = new List<ActionHit>();
            // The draw-or-take step runs only when _laBaiVuaDuocDanh is not -1; otherwise the turn
            // goes straight to the win check. Drawing is always offered. Taking is offered only
            // when checkPhom finds a meld with the last discard.
            if (_laBaiVuaDuocDanh != -1)
            {
                actionsAvailable.Add(ActionHit.Boc);
                List<int> listPhom = GameRules.checkPhom(_laBaiVuaDuocDanh, _danhSachBaiHienTai[current], _danhSachBaiDaAn[current]);
                if (listPhom.Count > 0)
                {
                    actionsAvailable.Add(ActionHit.An);
                    NguoiChoiDuocAn(current, _laBaiVuaDuocDanh);
                }

                // Same pattern at each decision: reset the answer, wait for a human seat 0, then
                // let the AI choose. The second test re-reads _thayNguoiChoi0BangAI, so auto
                // switched on during the wait sends the choice to the AI.
                _hanhDongNguoiChoi = ActionHit.Null;
                if (current == 0 && !_thayNguoiChoi0BangAI)
                    yield return new WaitUntil(() => (_hanhDongNguoiChoi != ActionHit.Null || _thayNguoiChoi0BangAI));
                if (current != 0 || _thayNguoiChoi0BangAI)
                {
                    yield return new WaitForSeconds(_timeWaitToHit);
                    _hanhDongNguoiChoi = _danhSachAI[current].ChonHanhDong(actionsAvailable);
                }
                // Any answer other than Boc or An draws and takes nothing.
                switch (_hanhDongNguoiChoi)
                {
                    case ActionHit.Boc:
                        BocBai(current);
                        break;
                    case ActionHit.An:
                        // Uses listPhom as computed before the wait.
                        AnBai(current, listPhom);
                        NguoiChoiAn(current, _laBaiVuaDuocDanh);
                        yield return new WaitForSeconds(_timeWaitToHit / 2);
                        break;
                }
            }
            // Win check after the draw or take, counting the taken cards as well.
            if (GameRules.kiemTraU(_danhSachBaiHienTai[current], _danhSachBaiDaAn[current]))
            {
                yield return new WaitForSeconds(_timeWaitToHit / 2);
                KetThucVanBaiU();
                break;
            }

            _quanBaiNguoiChoiDanh = int.MinValue;
            if (current == 0 && !_thayNguoiChoi0BangAI)
                yield return new WaitUntil(() => (_quanBaiNguoiChoiDanh != int.MinValue || _thayNguoiChoi0BangAI));
            if (current != 0 || _thayNguoiChoi0BangAI)
            {
                yield return new WaitForSeconds(_timeWaitToHit);
                // The AI picks only from GetDanhSachBaiCoTheDanh. The human's card is used as
                // given; KiemTraCoTheDanh lets callers check it first.
                List<int> danhSachBaiCoTheDanh = GetDanhSachBaiCoTheDanh(current);
                _quanBaiNguoiChoiDanh = _danhSachAI[current].ChonBaiDanh(danhSachBaiCoTheDanh);
            }
            // The base applies the discard, then DanhBaiHandler reports the same card.
            NguoiChoiDanhBai(current, _quanBaiNguoiChoiDanh);
            NguoiChoiDanhBaiHandler(current, _quanBaiNguoiChoiDanh);
            if (_gameRule.CheckHa(_danhSachBaiBiLoai[current]))
            {
                _hanhDongNguoiChoi = ActionHit.Null;
                if (current == 0 && !_thayNguoiChoi0BangAI)
                {
                    // If auto is switched on during this wait, the human's selection is skipped
                    // and the AI branch below lays down instead.
                    GoiYHaBai();
                    yield return new WaitUntil(() => (_hanhDongNguoiChoi != ActionHit.Null || _thayNguoiChoi0BangAI));
                    if(!_thayNguoiChoi0BangAI)
                        HaBai(_dsHaPhomNguoiChoi, current);
                }
                if (current != 0 || _thayNguoiChoi0BangAI)
                {
                    yield return new WaitForSeconds(_timeWaitToHit);
                    HaBai(current);
                }

                // Lay-off is tried only when this seat has laid-down melds and CheckGuiBai finds a
                // card that fits.
                if (_danhSachPhomHa[current] != null && _gameRule.CheckGuiBai(current, _danhSachBaiHienTai[current], _danhSachPhomHa, _thuTuHaBai, _thongSoVanBai))
                {
                    if (current == 0 && !_thayNguoiChoi0BangAI)
                    {
                        _hanhDongNguoiChoi = ActionHit.Null;
                        GoiYGuiBai();
                        yield return new WaitUntil(() => (_hanhDongNguoiChoi != ActionHit.Null || _thayNguoiChoi0BangAI));
                        // A human gets at most two lay-off rounds; an empty selection skips both.
                        // The second round is offered only if cards still fit after the first.
                        if(_dsGuiBaiNguoiChoi.Count > 0)
                        {
                            GuiBai(_dsGuiBaiNguoiChoi, current);
                            if (_gameRule.CheckGuiBai(current, _danhSachBaiHienTai[current], _danhSachPhomHa, _thuTuHaBai, _thongSoVanBai))
                            {
                                _hanhDongNguoiChoi = ActionHit.Null;
                                GoiYGuiBai();
                                yield return new WaitUntil(() => (_hanhDongNguoiChoi != ActionHit.Null || _thayNguoiChoi0BangAI));
                                GuiBai(_dsGuiBaiNguoiChoi, current);
                            }
                        }
                    }
                    // Also runs after a human lay-off if auto was switched on during that wait.
                    if (current != 0 || _thayNguoiChoi0BangAI)
                    {
                        yield return new WaitForSeconds(_timeWaitToHit);
                        GuiBai(current);
                    }
                }
            }
            // After the lay-off, an emptied hand ends the round as U. Otherwise CheckKetThuc on
            // all discard piles may end it by points.
            if (GameRules.KiemTraUGui(_danhSachBaiHienTai[current]))
            {
                KetThucVanBaiU();
                break;
            }
            if (GameRules.CheckKetThuc(_danhSachBaiBiLoai))
            {
                KetThucVanBaiDiem();
                break;
            }
            // Only here does the turn move on, so every early exit above leaves current as the
            // last player.
            _turnManager.NextTurn();
            current = _turnManager.GetCurrentTurn();
            DoiLuotNguoiChoi(current);
        }
    }

    #region Test
    /// <summary>
    /// Deals through the base, then for each seat raises ChiaBaiHandler and sorts the hand with
    /// XepBai.
    /// </summary>
    protected override void ChiaBaiHardCode()
    {
        base.ChiaBaiHardCode();
        for (int p = 0; p < _thongSoVanBai.SoNguoiChoi; p++)
        {
            ChiaChoPlayer(p, _danhSachBaiHienTai[p]);
            _gameRule.XepBai(_danhSachBaiHienTai[p].AsReadOnly());
        }
    }

    /// <summary>
    /// Same per-seat notify-then-sort after the base's regular deal. The event holds a read-only
    /// wrapper of the live list, not a copy.
    /// </summary>
    protected override void ChiaBai()
    {
        base.ChiaBai();
        for (int p = 0; p < _thongSoVanBai.SoNguoiChoi; p++)
        {
            ChiaChoPlayer(p, _danhSachBaiHienTai[p]);
            _gameRule.XepBai(_danhSachBaiHienTai[p].AsReadOnly());
        }
    }
    #endregion
    /// <summary>
    /// The drawn card is read as the last element of the hand, so base.BocBai must append it at the
    /// end.
    /// </summary>
    protected override void BocBai(int indexPlayer)
    {
        base.BocBai(indexPlayer);
        var baiHienTai = _danhSachBaiHienTai[indexPlayer];
        NguoiChoiBocBai(indexPlayer, baiHienTai[baiHienTai.Count - 1]);
    }

    #region Xu
    /// <summary>
    /// After the base fills soXuThayDoi, stores seat 0's change and broadcasts it through
    /// ThayDoiXu.
    /// </summary>
    protected override void TinhXuAn(int nguoiChoiAn)
    {
        base.TinhXuAn(nguoiChoiAn);
        ThayDoiXu(soXuThayDoi);
    }

    /// <summary>
    /// Subtracts soXuThayDoi[0] from seat 0's coins directly, without ThayDoiXu, so nothing is
    /// stored and no event is raised.
    /// </summary>
    protected override void TinhXu(Dictionary<int, int> xepHang)
    {
        base.TinhXu(xepHang);
        _thongTinNguoiChoi[0].ThemXu(-(long)soXuThayDoi[0]);
    }

    /// <summary>
    /// Same direct subtraction as TinhXu, for a round won by U.
    /// </summary>
    protected override void TinhXuU(int nguoiChoiU)
    {
        base.TinhXuU(nguoiChoiU);
        _thongTinNguoiChoi[0].ThemXu(-(long)soXuThayDoi[0]);
    }

    /// <summary>
    /// Adds s[0] to the stored playerXu total and saves it. It then passes ThemXu the difference
    /// between the stored total and SoXu. E.g. stored 1000, s[0] = -200: stored becomes 800, and
    /// with SoXu 1000, ThemXu gets -200.
    /// </summary>
    void UpdateXuNguoiChoi(List<ObscuredLong> s)
    {
        ZPlayerPrefs.SetLong("playerXu", ZPlayerPrefs.GetLong("playerXu") + (long)s[0]);
        ZPlayerPrefs.Save();
        _thongTinNguoiChoi[0].ThemXu(ZPlayerPrefs.GetLong("playerXu") - _thongTinNguoiChoi[0].SoXu);
    }

    /// <summary>
    /// Sets seat 0's change to zero and pushes it through ThayDoiXu, so the stored total gets +0.
    /// </summary>
    public void MienThuaXu()
    {
        Debug.Log("Da thay doi: " + soXuThayDoi[0]);
        soXuThayDoi[0] = 0L;
        ThayDoiXu(soXuThayDoi);
    }

    /// <summary>
    /// E.g. -150 becomes -300. Each ThayDoiXu call adds s[0] to the stored total again, so the
    /// number of calls per round decides the stored change.
    /// </summary>
    public void NhanDoiXu()
    {
        Debug.Log("Da thay doi: " + soXuThayDoi[0]);
        soXuThayDoi[0] = soXuThayDoi[0] * 2;
        ThayDoiXu(soXuThayDoi);
    }

    /// <summary>
    /// Pushes the current changes again; the stored total grows by soXuThayDoi[0] once more.
    /// </summary>
    public void UpdateXu()
    {
        ThayDoiXu(soXuThayDoi);
    }
    #endregion

    #region Chuyenbai

    /// <summary>
    /// Moves discards into prev's pile, at most one from next and one more from prevPrev or
    /// current. Counts are read fresh at each test, except current's, which is taken once at the
    /// start. E.g. current 2, next 3, prev 1: next's last card goes to prev, leaving next 2 and
    /// prev 2. A giver left with 3 discards gets current written into _danhSachLamTaiLuot.
    /// </summary>
    protected override void ChuyenBai()
    {
        int current = _turnManager.GetCurrentTurn();
        int next = _turnManager.GetNextTurn(current);
        int prev = _turnManager.GetPrevTurn(current);
        int prevPrev = _turnManager.GetPrevTurn(prev);
        int soBaiBiLoaiCuaNguoiChoi = _danhSachBaiBiLoai[current].Count;
        if (_danhSachBaiBiLoai[next].Count > _danhSachBaiBiLoai[prev].Count && _danhSachBaiBiLoai[next].Count > soBaiBiLoaiCuaNguoiChoi)
        {
            //đã vượt qua bài người chơi trước
            int laBaiChuyen = _danhSachBaiBiLoai[next][_danhSachBaiBiLoai[next].Count - 1];
            _danhSachBaiBiLoai[prev].Add(laBaiChuyen);
            _danhSachBaiBiLoai[next].Remove(laBaiChuyen);
            Debug.Log("Chuyen bai! " + laBaiChuyen);
            if(_danhSachBaiBiLoai[next].Count == 3)
            {
                _danhSachLamTaiLuot[next] = current;
            }
            ChuyenBaiNguoiChoi(next, prev, laBaiChuyen);
        }
        // prevPrev gives first, and the method returns after that move. Current gives its own last
        // discard only when prevPrev has no more than current.
        if (_danhSachBaiBiLoai[prevPrev].Count > _danhSachBaiBiLoai[prev].Count)
        {
            if (_danhSachBaiBiLoai[prevPrev].Count > soBaiBiLoaiCuaNguoiChoi)
            {
                int laBaiChuyen = _danhSachBaiBiLoai[prevPrev][_danhSachBaiBiLoai[prevPrev].Count - 1];
                _danhSachBaiBiLoai[prev].Add(laBaiChuyen);
                _danhSachBaiBiLoai[prevPrev].Remove(laBaiChuyen);
                Debug.Log("Chuyen bai! " + laBaiChuyen);
                if (_danhSachBaiBiLoai[prevPrev].Count == 3)
                {
                    _danhSachLamTaiLuot[prevPrev] = current;
                }
                ChuyenBaiNguoiChoi(prevPrev, prev, laBaiChuyen);
                return;
            }
            if(soBaiBiLoaiCuaNguoiChoi > _danhSachBaiBiLoai[prev].Count)
            {
                int laBaiChuyen = _danhSachBaiBiLoai[current][soBaiBiLoaiCuaNguoiChoi-1];
                _danhSachBaiBiLoai[prev].Add(laBaiChuyen);
                _danhSachBaiBiLoai[current].Remove(laBaiChuyen);
                Debug.Log("Chuyen bai! " + laBaiChuyen);
                ChuyenBaiNguoiChoi(current, prev, laBaiChuyen);
            }
            
        }
    }
    #endregion

    #region HaPhom
    /// <summary>
    /// Builds seat 0's lay-down suggestions from its hand and its taken cards, and sends them with
    /// seat 0 through GoiYHaPhomHandler.
    /// </summary>
    protected void GoiYHaBai()
    {
        Dictionary<int, List<int>> goiYPhomHa = GameRules.danhSachPhomHa(_danhSachBaiHienTai[0], _danhSachBaiDaAn[0]);
        Debug.LogWarning("Goi y Ha Bai: " + goiYPhomHa.Count);
        GoiYHaPhom(goiYPhomHa);
    }

    /// <summary>
    /// Flattens the per-seat, per-meld lay-off options of seat 0 into one card list. CopyTo into a
    /// fixed 4-slot array throws if DanhSachBaiGui returns more than four entries. Each seat below
    /// SoNguoiChoi needs a non-null dictionary.
    /// </summary>
    protected void GoiYGuiBai()
    {
        Dictionary<int, List<int>>[] goiYGuiBai = new Dictionary<int, List<int>>[4];
        _gameRule.DanhSachBaiGui(0, _danhSachBaiHienTai[0], _danhSachPhomHa, _thuTuHaBai, GetThongSoVanBai).CopyTo(goiYGuiBai, 0);
        List<int> goiYGuiBaiOut = new List<int>();
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            foreach (int indexPhom in goiYGuiBai[i].Keys)
            {
                foreach (int q in goiYGuiBai[i][indexPhom])
                {
                    goiYGuiBaiOut.Add(q);
                }
            }
        }
        GoiYGuiBaiNguoiChoi(goiYGuiBaiOut);
    }

    /// <summary>
    /// The rules pick which of the given cards fit and where. Each placed card is recorded in
    /// _danhSachBaiGui, added to seat i's meld, removed from the hand and reported. Cards that are
    /// not placed stay in the hand.
    /// </summary>
    protected override void GuiBai(List<int> dsQuanBaiGui, int currentTurn)
    {
        Dictionary<int, List<int>>[] danhSachGuiBai = new Dictionary<int, List<int>>[4];
        _gameRule.DanhSachBaiGui(currentTurn, dsQuanBaiGui, _danhSachPhomHa, _thuTuHaBai, GetThongSoVanBai).CopyTo(danhSachGuiBai, 0);
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            foreach (int indexPhom in danhSachGuiBai[i].Keys)
            {
                foreach (int quanBaiDuocGui in danhSachGuiBai[i][indexPhom])
                {
                    _danhSachBaiGui.Add(quanBaiDuocGui);
                    _danhSachPhomHa[i][indexPhom].Add(quanBaiDuocGui);
                    _danhSachBaiHienTai[currentTurn].Remove(quanBaiDuocGui);
                    GuiBaiNguoiChoi(currentTurn, i, indexPhom, quanBaiDuocGui);
                }
            }
        }
    }

    /// <summary>
    /// Same steps, but the rules choose from the whole hand; ThanhDebug adds before-and-after logs
    /// of the target meld.
    /// </summary>
    protected override void GuiBai(int currentTurn)
    {
        Dictionary<int, List<int>>[] danhSachGuiBai = new Dictionary<int, List<int>>[4];
        _gameRule.DanhSachBaiGui(currentTurn, _danhSachBaiHienTai[currentTurn], _danhSachPhomHa, _thuTuHaBai, GetThongSoVanBai).CopyTo(danhSachGuiBai, 0);
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            Dictionary<int, List<int>> baiGuiTheoPhom = danhSachGuiBai[i];
            foreach (int indexPhom in baiGuiTheoPhom.Keys)
            {
                foreach (int quanBaiDuocGui in baiGuiTheoPhom[indexPhom])
                {
                    if (ThanhDebug)
                    {
                        Debug.Log("So la bai trong phom truoc khi gui: " + _danhSachPhomHa[i][indexPhom].Count);
                        foreach (var item in _danhSachPhomHa[i][indexPhom])
                        {
                            Debug.Log("Quan bai trong phom: " + AILab.Card.GetName(item));
                        }
                    }
                    _danhSachBaiGui.Add(quanBaiDuocGui);
                    _danhSachPhomHa[i][indexPhom].Add(quanBaiDuocGui);
                    _danhSachBaiHienTai[currentTurn].Remove(quanBaiDuocGui);
                    if (ThanhDebug)
                    {
                        Debug.Log("Nguoi choi " + currentTurn + " gui cho nguoi choi " + i + " vao phom " + indexPhom + " quan bai " + AILab.Card.GetName(quanBaiDuocGui));
                        Debug.Log("So la bai trong phom sau khi gui: " + _danhSachPhomHa[i][indexPhom].Count);
                    }
                    GuiBaiNguoiChoi(currentTurn, i, indexPhom, quanBaiDuocGui);
                }
            }
        }
    }

    /// <summary>
    /// The base lays down, then HaPhomHandler gets the seat's whole meld dictionary, not only the
    /// new melds.
    /// </summary>
    protected override void HaBai(int currentTurn)
    {
        base.HaBai(currentTurn);
        HaPhomNguoiChoi(currentTurn, _danhSachPhomHa[currentTurn]);
    }

    /// <summary>
    /// The base gets the list from SetDsBaiHa, which excludes taken cards.
    /// </summary>
    protected override void HaBai(List<int> dsQuanBaiHa, int currentTurn)
    {
        base.HaBai(dsQuanBaiHa, currentTurn);
        HaPhomNguoiChoi(currentTurn, _danhSachPhomHa[currentTurn]);
    }
    #endregion

    #region Ketthucvanbai
    /// <summary>
    /// The base settles the round, then KetThucHandler gets the end type, coin changes and ranking.
    /// </summary>
    protected override void KetThucVanBaiU()
    {
        base.KetThucVanBaiU();
        KetThucVanBai(KieuKetThuc.U, soXuThayDoi, _danhSachXepHang);
    }

    protected override void KetThucVanBaiDiem()
    {
        base.KetThucVanBaiDiem();
        KetThucVanBai(KieuKetThuc.Diem, soXuThayDoi, _danhSachXepHang);
    }

    #endregion

    #region Player
    /// <summary>
    /// Intentionally empty; no player is removed by this override.
    /// </summary>
    protected override void DuoiNguoiChoi()
    {
    }

    #endregion
    #endregion

    #region Function
    /// <summary>
    /// The index must already exist in _thongTinNguoiChoi.
    /// </summary>
    public void ThayNguoiChoi(int indexP, ThongTinNguoiChoi t)
    {
        _thongTinNguoiChoi[indexP] = t;
    }

    /// <summary>
    /// Logs the names of the seat's blocked cards, then returns false only if laBai is among them.
    /// </summary>
    public bool KiemTraCoTheDanh(int indexP, int laBai)
    {
        string s = string.Empty;
        foreach (var item in _danhSachBaiKhongTheDanh[indexP])
        {
            s += Card.GetName(item);
        }
        Debug.LogWarning("nguoi choi khong the danh cac quan: " + s);
        return !_danhSachBaiKhongTheDanh[indexP].Contains(laBai);
    }

    public int GetSoBaiDaDanh(int indexP)
    {
        return _danhSachBaiBiLoai[indexP].Count;
    }

    public int GetSoBaiTrongPhom(int indexP, int indexPhom)
    {
        return _danhSachPhomHa[indexP][indexPhom].Count;
    }

    public Dictionary<int, List<int>> GetPhomHa(int indexP)
    {
        return _danhSachPhomHa[indexP];
    }

    public int GetSoBaiConLai(int indexP)
    {
        return _danhSachBaiHienTai[indexP].Count;
    }

    /// <summary>
    /// AsReadOnly wraps the live list without copying, so the view follows later changes of the
    /// round.
    /// </summary>
    public ReadOnlyCollection<int> GetListBaiDaDanh(int indexP)
    {
        return _danhSachBaiBiLoai[indexP].AsReadOnly();
    }

    public ReadOnlyCollection<int> GetDsBaiHienTai(int indexP)
    {
        return _danhSachBaiHienTai[indexP].AsReadOnly();
    }

    //Hàm trả về danh sách bài để sắp xếp
    public ReadOnlyCollection<int> GetDanhSachBaiDeXep(int indexP)
    {
        // A new list, so changes to it do not reach the round: hand first, then taken cards.
        List<int> danhSachXep = new List<int>(_danhSachBaiHienTai[indexP]);
        danhSachXep.AddRange(_danhSachBaiDaAn[indexP]);
        return danhSachXep.AsReadOnly();
    }

    //Trả về danh sách bài để bốc
    public ReadOnlyCollection<int> GetDsBaiDeBoc
    {
        get
        {
            return _danhSachBaiDeBoc.AsReadOnly();
        }
    }

    /// <summary>
    /// Valid only after DanhBai has set _turnManager.
    /// </summary>
    public int GetNguoiChoiTruoc(int p)
    {
        return _turnManager.GetPrevTurn(p);
    }

    public int GetNguoiChoiKe(int p)
    {
        return _turnManager.GetNextTurn(p);
    }

    public int GetNguoiChoiDauTien
    {
        get
        {
            return _nguoiChoiDauTien;
        }
    }

    //Có được phép gửi quân bài cho ai đó không
    public bool SetDsBaiGui(List<int> dsBaiGui)
    {
        // Options are computed from seat 0's whole hand. A rejected choice leaves the previous
        // _dsGuiBaiNguoiChoi as it was. The wait still needs HanhDong to end.
        Dictionary<int, List<int>>[] danhSachGuiBai = new Dictionary<int, List<int>>[4];
        _gameRule.DanhSachBaiGui(0, _danhSachBaiHienTai[0], _danhSachPhomHa, _thuTuHaBai, GetThongSoVanBai).CopyTo(danhSachGuiBai, 0);
        if (_gameRule.KiemTraGuiBai(dsBaiGui, danhSachGuiBai))
        {
            _dsGuiBaiNguoiChoi.Clear();
            _dsGuiBaiNguoiChoi.AddRange(dsBaiGui);
            Debug.Log("Duoc phep gui! " + dsBaiGui.Count);
            return true;
        }
        Debug.Log("Khong duoc phep gui! " + dsBaiGui.Count);
        return false;
    }

    /// <summary>
    /// Passes a copy of the taken cards, so the rules cannot change the real list.
    /// </summary>
    public bool KiemTraPhomChuaBaiDaAn(List<int> dsBaiHa)
    {
        List<int> tmpDsBaiDaAnCuaNguoiChoi = new List<int>();
        tmpDsBaiDaAnCuaNguoiChoi.AddRange(_danhSachBaiDaAn[0]);
        return _gameRule.KiemTraPhomChuaBaiDaAn(dsBaiHa, tmpDsBaiDaAnCuaNguoiChoi);
    }

    public bool KiemTraPhomHopLe(List<int> dsBaiHa)
    {
        List<int> tmpDsBaiDaAnCuaNguoiChoi = new List<int>();
        tmpDsBaiDaAnCuaNguoiChoi.AddRange(_danhSachBaiDaAn[0]);
        return _gameRule.KiemTraHaBai(dsBaiHa, tmpDsBaiDaAnCuaNguoiChoi);
    }

    /// <summary>
    /// Replaces the selection. E.g. chosen [a, b, c] with taken [b] stores [a, c].
    /// </summary>
    public void SetDsBaiHa(List<int> dsBaiHa)
    {
        _dsHaPhomNguoiChoi.Clear();
        _dsHaPhomNguoiChoi.AddRange(dsBaiHa);
        // HaBai adds the taken cards to the chosen ones itself.
        _dsHaPhomNguoiChoi.RemoveAll(_danhSachBaiDaAn[0].Contains);
    }

    /// <summary>
    /// Ends the discard wait for any value other than int.MinValue.
    /// </summary>
    public void HanhDongDanh(int laBai)
    {
        _quanBaiNguoiChoiDanh = laBai;
    }

    /// <summary>
    /// Ends the draw/take, lay-down and lay-off waits; ActionHit.Null does not.
    /// </summary>
    public void HanhDong(ActionHit h)
    {
        _hanhDongNguoiChoi = h;
    }

    /// <summary>
    /// Turning this on also ends any seat 0 wait in progress.
    /// </summary>
    public void BatTatAuto(bool b)
    {
        _thayNguoiChoi0BangAI = b;
    }
    #endregion

    #region Events
    public event ChiaBaiEventHandler ChiaBaiHandler;

    /// <summary>
    /// Each raiser builds its args only when the event has subscribers.
    /// </summary>
    private void ChiaChoPlayer(int p, List<int> d)
    {
        if (ChiaBaiHandler != null)
        {
            ChiaBaiEventArgs eventArgs = new ChiaBaiEventArgs(p, d.AsReadOnly());

            ChiaBaiHandler(this, eventArgs);
        }
    }

    public event DuocAnEventHandler NguoiChoiDuocAnHandler;

    void NguoiChoiDuocAn(int p, int l)
    {
        if (NguoiChoiDuocAnHandler != null)
        {
            NguoiChoiLaBaiEventArgs eventArgs = new NguoiChoiLaBaiEventArgs(p, l);

            NguoiChoiDuocAnHandler(this, eventArgs);
        }
    }

    public event AnEventHandler NguoiChoiAnHandler;

    void NguoiChoiAn(int p, int l)
    {
        if (NguoiChoiAnHandler != null)
        {
            NguoiChoiLaBaiEventArgs eventArgs = new NguoiChoiLaBaiEventArgs(p, l);

            NguoiChoiAnHandler(this, eventArgs);
        }
    }

    public event ThayDoiXuEventHandler ThayDoiXuHandler;

    /// <summary>
    /// Stores the change first, even when there are no subscribers.
    /// </summary>
    private void ThayDoiXu(List<ObscuredLong> s)
    {
        UpdateXuNguoiChoi(s);
        if (ThayDoiXuHandler != null)
        {
            ThayDoiXuEventArgs eventArgs = new ThayDoiXuEventArgs(s.AsReadOnly());

            ThayDoiXuHandler(this, eventArgs);
        }
    }

    public event BocBaiEventHandler BocBaiHandler;

    void NguoiChoiBocBai(int p, int l)
    {
        if (BocBaiHandler != null)
        {
            NguoiChoiLaBaiEventArgs eventArgs = new NguoiChoiLaBaiEventArgs(p, l);

            BocBaiHandler(this, eventArgs);
        }
    }

    public event DanhBaiEventHandler DanhBaiHandler;

    void NguoiChoiDanhBaiHandler(int p, int l)
    {
        if (DanhBaiHandler != null)
        {
            NguoiChoiLaBaiEventArgs eventArgs = new NguoiChoiLaBaiEventArgs(p, l);

            DanhBaiHandler(this, eventArgs);
        }
    }

    public event ChuyenBaiEventHandler ChuyenBaiHandler;

    void ChuyenBaiNguoiChoi(int p1, int p2, int laBai)
    {
        if(ChuyenBaiHandler != null)
        {
            ChuyenBaiEventArgs eventArgs = new ChuyenBaiEventArgs(p1, p2, laBai);

            ChuyenBaiHandler(this, eventArgs);
        }
    }

    public event GuiBaiEventHandler GuiBaiHandler;

    void GuiBaiNguoiChoi(int p1, int p2, int i, int q)
    {
        if (GuiBaiHandler != null)
        {
            GuiBaiEventArgs eventArgs = new GuiBaiEventArgs(p1, p2, i, q);

            GuiBaiHandler(this, eventArgs);
        }
    }

    public event GoiYGuiBaiEventHandler GoiYGuiBaiHandler;

    void GoiYGuiBaiNguoiChoi(List<int> dsGoiY)
    {
        if (GoiYGuiBaiHandler != null)
        {
            GoiYGuiBaiEventArgs eventArgs = new GoiYGuiBaiEventArgs(dsGoiY);

            GoiYGuiBaiHandler(this, eventArgs);
        }
    }

    public event HaPhomEventHandler GoiYHaPhomHandler;

    void GoiYHaPhom(Dictionary<int, List<int>> l)
    {
        if (GoiYHaPhomHandler != null)
        {
            // Suggestions are always for seat 0.
            HaPhomEventArgs eventArgs = new HaPhomEventArgs(0, l);

            GoiYHaPhomHandler(this, eventArgs);
        }
    }

    public event HaPhomEventHandler HaPhomHandler;

    void HaPhomNguoiChoi(int p, Dictionary<int, List<int>> l)
    {
        if (HaPhomHandler != null)
        {
            HaPhomEventArgs eventArgs = new HaPhomEventArgs(p, l);

            HaPhomHandler(this, eventArgs);
        }
    }

    public event DoiLuotEventHandler DoiLuotHandler;

    void DoiLuotNguoiChoi(int p)
    {
        if (DoiLuotHandler != null)
        {
            DoiLuotEventArgs eventArgs = new DoiLuotEventArgs(p);

            DoiLuotHandler(this, eventArgs);
        }
    }

    public event TaiLuotEventHandler TaiLuotHandler;

    /// <summary>
    /// Reuses DoiLuotEventArgs, so listeners tell the two events apart only by which event fired.
    /// </summary>
    void TaiLuotNguoiChoi(int p)
    {
        if (TaiLuotHandler != null)
        {
            DoiLuotEventArgs eventArgs = new DoiLuotEventArgs(p);

            TaiLuotHandler(this, eventArgs);
        }
    }

    public event KetThucEventHandler KetThucHandler;

    void KetThucVanBai(KieuKetThuc k, List<ObscuredLong> l, Dictionary<int, int> d)
    {
        if (KetThucHandler != null)
        {
            // The ranking dictionary is passed as is, not copied.
            KetThucVanEventArgs eventArgs = new KetThucVanEventArgs(k, l.AsReadOnly(), d);

            KetThucHandler(this, eventArgs);
        }
    }

    public event ChoNguoiChoiEventHandler ChoNguoiChoiHandler;

    void ChoNguoiChoi(int p)
    {
        if (ChoNguoiChoiHandler != null)
        {
            WaitForPlayerEventArgs eventArgs = new WaitForPlayerEventArgs(p);

            ChoNguoiChoiHandler(this, eventArgs);
        }
    }

    public event NguoiChoiBatDauEventHandler NguoiChoiBatDauHandler;

    void NguoiChoiBatDau(int p)
    {
        if (NguoiChoiBatDauHandler != null)
        {
            WaitForPlayerEventArgs eventArgs = new WaitForPlayerEventArgs(p);

            NguoiChoiBatDauHandler(this, eventArgs);
        }
    }

    public event DuoiNguoiChoiEventHandler DuoiNguoiChoiHandler;

    void DuoiNguoiChoi(int p)
    {
        if (DuoiNguoiChoiHandler != null)
        {
            WaitForPlayerEventArgs eventArgs = new WaitForPlayerEventArgs(p);

            DuoiNguoiChoiHandler(this, eventArgs);
        }
    }
    #endregion
}
