/*
 * Runs one game of Phom for at most four seats. DanhBai is a Unity coroutine that deals and checks
 * each hand for a win straight from the deal. It then loops over turns: draw or take, discard, lay
 * down and send, then the win and end checks. Hands, taken cards, discard piles, laid sets and
 * sent cards live in per-seat dictionaries and array slots keyed by seat number, and every step
 * reads and writes them. GameRules decides legality, scores and payouts, and each seat's
 * AITheHeMoi makes its choices. A game ends through KetThucVanBaiU on a win or KetThucVanBaiDiem
 * on points, and the winning or rank-1 seat is kept in the static _nguoiChoiDauTien to open the
 * next game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Phom
{
    /// <summary>
    /// Constructors are protected, so only subclasses create it; the dealing, turn, lay-down, send
    /// and payout steps are virtual so subclasses can replace them.
    /// </summary>
    public class Enviroment
    {
        protected EnviromentType _enviromentType = EnviromentType.Play;
        /// <summary>
        /// Static, so it is shared by every instance and kept between games. Init starts the turn
        /// order at this seat and ChiaBai gives it the extra card. XepHangVanBaiDiem sets it to the
        /// rank-1 seat and XepHangVanBaiU sets it to the winner.
        /// </summary>
        protected static int _nguoiChoiDauTien = 0;
        protected VanBaiState _trangThaiVanBai;
        protected ThongSoVanBai _thongSoVanBai;
        protected List<ThongTinNguoiChoi> _thongTinNguoiChoi = new List<ThongTinNguoiChoi>();
        protected TurnManager _turnManager;
        protected GameRules _gameRule;

        /// <summary>
        /// Seat numbers are appended on every HaBai call, even when no set is found, so a seat can
        /// appear more than once; ranking ties use the first position that IndexOf finds.
        /// </summary>
        protected List<int> _thuTuHaBai = new List<int>();
        /// <summary>
        /// Holds one slot per seat, indexed by seat number, so at most four seats fit. A null slot
        /// means that seat has not laid down a set yet. Otherwise the slot maps set numbers 0, 1,
        /// 2... to card lists, and GuiBai appends sent cards onto those lists.
        /// </summary>
        protected Dictionary<int, List<int>>[] _danhSachPhomHa = new Dictionary<int, List<int>>[4];

        protected Dictionary<int, List<int>> _danhSachBaiBanDau = new Dictionary<int, List<int>>();
        /// <summary>
        /// Cards held in hand. Taken cards are not added here; they stay in _danhSachBaiDaAn until
        /// HaBai.
        /// </summary>
        protected Dictionary<int, List<int>> _danhSachBaiHienTai = new Dictionary<int, List<int>>();
        /// <summary>
        /// Each seat's discard pile in discard order. AnBai removes the taken card from it and
        /// ChuyenBai moves the newest cards between piles.
        /// </summary>
        protected Dictionary<int, List<int>> _danhSachBaiBiLoai = new Dictionary<int, List<int>>();

        /// <summary>
        /// Cards the seat may not discard. The list is rebuilt from GameRules.danhSachBaiKhoa after
        /// every take, draw and discard.
        /// </summary>
        protected Dictionary<int, List<int>> _danhSachBaiKhongTheDanh = new Dictionary<int, List<int>>();
        /// <summary>
        /// Cards taken from discards since the seat last laid down; HaBai empties it.
        /// </summary>
        protected Dictionary<int, List<int>> _danhSachBaiDaAn = new Dictionary<int, List<int>>();
        /// <summary>
        /// Running count of taken cards. HaBai does not reset it, and TinhXuU passes the winner's
        /// count to GameRules.DenBai.
        /// </summary>
        protected Dictionary<int, int> _soQuanBaiDaAn = new Dictionary<int, int>();

        /// <summary>
        /// Written by ChuyenBai when moving a card leaves a pile with exactly three cards. It maps
        /// that pile's seat to the seat whose take caused the move.
        /// </summary>
        protected Dictionary<int, int> _danhSachLamTaiLuot = new Dictionary<int, int>();
        /// <summary>
        /// Maps seat to rank. Besides the ranks 1, 2, 3... from points, the code uses other values.
        /// A seat gets 5 when HaBai finds no set and it has never laid one down. The winner gets 0
        /// and everyone else 6 in XepHangVanBaiU, or the winner gets 10 when checkUTron holds. The
        /// seat named by DenBai in TinhXuU gets -1.
        /// </summary>
        protected Dictionary<int, int> _danhSachXepHang = new Dictionary<int, int>();
        protected float _timeWaitToHit;

        /// <summary>
        /// The draw pile; BocBai always takes its last element.
        /// </summary>
        protected List<int> _danhSachBaiDeBoc = new List<int>();
        /// <summary>
        /// Stays -1 until a game's first discard, which makes DanhBai skip the draw-or-take step on
        /// the first turn.
        /// </summary>
        protected int _laBaiVuaDuocDanh;

        // Send
        protected List<int> _danhSachBaiGui = new List<int>();
        /// <summary>
        /// For each seat, every card that seat sent onto laid sets; XepHangVanBaiU passes it to
        /// checkUTron.
        /// </summary>
        protected Dictionary<int, List<int>> _danhSachBaiGuiCuThe = new Dictionary<int, List<int>>();

        /// <summary>
        /// One AI per seat, rebuilt in Init with _timeWaitToHit and this environment.
        /// </summary>
        protected List<AITheHeMoi> _danhSachAI = new List<AITheHeMoi>();
        private ActionHit _hanhDongNguoiChoi;
        private int _quanBaiNguoiChoiDanh;
        /// <summary>
        /// Read from Const.ThanhDebug once, when the type is first used; it gates the verbose
        /// logging.
        /// </summary>
        public static bool ThanhDebug = Const.ThanhDebug;

        protected Enviroment()
        {
            _thongSoVanBai = new ThongSoVanBai();
        }

        protected Enviroment(ThongSoVanBai thongSo)
        {
            _thongSoVanBai = thongSo;
        }

        /// <summary>
        /// Order matters here: Init must create the per-seat lists before ChiaBai fills them.
        /// </summary>
        protected virtual void BatDauVanBai()
        {
            _trangThaiVanBai = VanBaiState.BatDau;
            Init();
            ChiaBai();
        }

        /// <summary>
        /// Puts a separator after every name, including the last, so two cards give
        /// "[name1;name2;]" and an empty list gives "[]".
        /// </summary>
        public string ShowList(List<int> list)
        {
            var str = "[";
            foreach (var i in list)
                str += AILab.Card.GetName(i) + ";";
            str += "]";
            return str;
        }

        /// <summary>
        /// Resets per-game state for seats 0..SoNguoiChoi-1. Each dictionary key is assigned rather
        /// than added, so a dictionary reused from an earlier game keeps its object but gets fresh
        /// lists.
        /// </summary>
        protected void Init()
        {
            _danhSachAI = new List<AITheHeMoi>();
            _danhSachBaiGui.Clear();
            _danhSachBaiGuiCuThe = new Dictionary<int, List<int>>();
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                _danhSachBaiBanDau[i] = new List<int>();
                _danhSachBaiHienTai[i] = new List<int>();
                _danhSachBaiBiLoai[i] = new List<int>();
                _danhSachBaiKhongTheDanh[i] = new List<int>();
                // AIs are added in seat order, so _danhSachAI[i] belongs to seat i.
                _danhSachAI.Add(new AITheHeMoi(_timeWaitToHit, this));

                _danhSachBaiDaAn[i] = new List<int>();
                _soQuanBaiDaAn[i] = 0;
                _danhSachBaiGuiCuThe.Add(i, new List<int>());
            }

            // All four slots go back to null, meaning no seat has laid down.
            _danhSachPhomHa = new Dictionary<int, List<int>>[4];
            _danhSachBaiDeBoc = new List<int>();

            // The first turn goes to _nguoiChoiDauTien, the seat that won or ranked first last
            // game, or 0 before any game has ended.
            _turnManager = new TurnManager(_thongSoVanBai.SoNguoiChoi, _nguoiChoiDauTien);
            _gameRule = new GameRules(this);
            _laBaiVuaDuocDanh = -1;

            _danhSachXepHang = new Dictionary<int, int>();
        }

        /// <summary>
        /// Drives a whole game as a Unity coroutine. It yields only once, for the dealing delay,
        /// then runs every turn without yielding until a win or end check breaks the loop.
        /// </summary>
        public virtual IEnumerator DanhBai()
        {
            // phan no chia bai
            BatDauVanBai();

            // Waits one ThoiGianChiaBai per card for 12 cards per seat; with four seats that is 48
            // times ThoiGianChiaBai.
            yield return new WaitForSeconds(Const.ThoiGianChiaBai * _thongSoVanBai.SoNguoiChoi * 12f);

            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                // A player can win straight from the deal; the turn moves to that player i, whom
                // KetThucVanBaiU scores as the winner.
                if (GameRules.kiemTraU(_danhSachBaiHienTai[i], null))
                {
                    _turnManager = new TurnManager(_thongSoVanBai.SoNguoiChoi, i);
                    KetThucVanBaiU();
                    yield break;
                }
            }
            // vong lap choi game
            int currentTurn = _turnManager.GetCurrentTurn();
            while (true)
            {
                // phan bai don
                // 1. Boc
                //**********************************************
                List<ActionHit> list = new List<ActionHit>();
                // This step is skipped on a game's first turn, when nothing has been discarded
                // yet. That seat already holds the extra tenth card from ChiaBai and goes straight
                // to discarding.
                if (_laBaiVuaDuocDanh != -1)
                {
                    // Drawing is always offered. Taking is offered only when checkPhom finds a set
                    // that uses the discarded card with the hand and the cards already taken.
                    list.Add(ActionHit.Boc);
                    var listPhom = GameRules.checkPhom(_laBaiVuaDuocDanh, _danhSachBaiHienTai[currentTurn], _danhSachBaiDaAn[currentTurn]);
                    if (listPhom.Count > 0)
                    {
                        string listCardAn = string.Empty;
                        foreach (var i in listPhom)
                        {
                            listCardAn += AILab.Card.GetName(i) + " ";
                        }
                        UnityEngine.Debug.LogError("Nguoi choi " + currentTurn + "co the Boc Phom: " + listCardAn);
                        list.Add(ActionHit.An);
                    }
                    _hanhDongNguoiChoi = ActionHit.Null;
                    // If the AI returns anything other than An or Boc, the switch does nothing and
                    // the seat neither draws nor takes.
                    _hanhDongNguoiChoi = _danhSachAI[currentTurn].ChonHanhDong(list);
                    switch (_hanhDongNguoiChoi)
                    {
                        case ActionHit.An:
                            AnBai(currentTurn, listPhom);
                            break;
                        case ActionHit.Boc:
                            BocBai(currentTurn);
                            break;
                    } ;
                }

                // Checked right after the draw or take, counting taken cards, and before any
                // discard.
                if (GameRules.kiemTraU(_danhSachBaiHienTai[currentTurn], _danhSachBaiDaAn[currentTurn]))
                {
                    KetThucVanBaiU();
                    break;
                }


                // 2. Danh

                //**********************************************
                _quanBaiNguoiChoiDanh = int.MinValue;
                var danhSachBaiCoTheDanh = GetDanhSachBaiCoTheDanh(currentTurn);
                _quanBaiNguoiChoiDanh = _danhSachAI[currentTurn].ChonBaiDanh(danhSachBaiCoTheDanh);
                NguoiChoiDanhBai(currentTurn, _quanBaiNguoiChoiDanh);

                // 3. Ha
                //***********************************************
                if (_gameRule.CheckHa(_danhSachBaiBiLoai[currentTurn]))
                {
                    _hanhDongNguoiChoi = ActionHit.Null;
                    HaBai(currentTurn);
                    // A null slot means HaBai found no set, so the seat has nothing laid to send
                    // with. Cards can go onto any seat's laid sets that CheckGuiBai accepts.
                    if (_danhSachPhomHa[currentTurn] != null && _gameRule.CheckGuiBai(currentTurn, _danhSachBaiHienTai[currentTurn], _danhSachPhomHa, _thuTuHaBai, _thongSoVanBai))
                    {
                        GuiBai(currentTurn);
                    }
                }

                // 5. U
                //***********************************************
                if (GameRules.KiemTraUGui(_danhSachBaiHienTai[currentTurn]))
                {
                    KetThucVanBaiU();
                    break;
                }

                // 6. Ket Thuc
                //*************************************************
                if (GameRules.CheckKetThuc(_danhSachBaiBiLoai))
                {
                    KetThucVanBaiDiem();
                    break;
                }
                // 7. Next Turn
                //*************************************************
                _turnManager.NextTurn();
                currentTurn = _turnManager.GetCurrentTurn();
            }
        }

        /// <summary>
        /// Takes the last discarded card for indexPlayer. The card goes into _danhSachBaiDaAn
        /// rather than the hand and is locked so it cannot be discarded again. The pile removal and
        /// ChuyenBai both use TurnManager's current turn, so this must run during the taking seat's
        /// own turn, as DanhBai does.
        /// </summary>
        protected void AnBai(int indexPlayer, List<int> phomAn)
        {
            _danhSachBaiDaAn[indexPlayer].Add(_laBaiVuaDuocDanh);
            _soQuanBaiDaAn[indexPlayer]++;
            _danhSachBaiKhongTheDanh[indexPlayer].Clear();

            string listCard = string.Empty;
            listCard += "Danh Sach Bai Hien tai ";
            foreach (var i in _danhSachBaiHienTai[indexPlayer])
            {
                listCard += AILab.Card.GetName(i) + " ";
            }
            listCard += " || ds bai da An: ";
            foreach (var i in _danhSachBaiDaAn[indexPlayer])
            {
                listCard += AILab.Card.GetName(i) + " ";
            }
            Debug.LogWarning(listCard);
            // Locks are rebuilt from scratch first, then the taken card itself is added, since it
            // sits outside the hand.
            _danhSachBaiKhongTheDanh[indexPlayer].AddRange(GameRules.danhSachBaiKhoa(_danhSachBaiDaAn[indexPlayer], _danhSachBaiHienTai[indexPlayer]));

            _danhSachBaiKhongTheDanh[indexPlayer].Add(_laBaiVuaDuocDanh);

            // make bài bị bỏ lại 
            int currentTurn = _turnManager.GetCurrentTurn();
            int prevTurn = _turnManager.GetPrevTurn(currentTurn);
            // The taken card was discarded by the seat before the current one, so it leaves that
            // seat's pile.
            _danhSachBaiBiLoai[prevTurn].Remove(_laBaiVuaDuocDanh);


            // ChuyenBai runs after the removal, so it sees the previous seat's pile already one
            // card shorter.
            ChuyenBai();
            // Payouts for the take are computed only after the piles are rebalanced.
            TinhXuAn(indexPlayer);
        }

        /// <summary>
        /// Moves the last card of the draw pile into the hand and rebuilds the seat's locked cards.
        /// The pile must not be empty: Count - 1 would be -1 and the indexer throws.
        /// </summary>
        protected virtual void BocBai(int indexPlayer)
        {
            int indexLast = _danhSachBaiDeBoc[_danhSachBaiDeBoc.Count - 1];
            Debug.LogWarning("Player " + indexPlayer + " Boc Bai: " + AILab.Card.GetName(indexLast));
            // Remove deletes the first card with that value. Each card number appears once in a
            // 52-card deal, so this removes the last element.
            _danhSachBaiDeBoc.Remove(indexLast);

            _danhSachBaiHienTai[indexPlayer].Add(indexLast);
            _danhSachBaiKhongTheDanh[indexPlayer].Clear();
            _danhSachBaiKhongTheDanh[indexPlayer].AddRange(GameRules.danhSachBaiKhoa(_danhSachBaiDaAn[indexPlayer], _danhSachBaiHienTai[indexPlayer]));
        }

        // Nguoi choi danh bai
        protected virtual void NguoiChoiDanhBai(int indexPlayer, int indexCard)
        {
            // Recorded first, so the next seat's turn in DanhBai can offer to take this card.
            _laBaiVuaDuocDanh = indexCard;
            _danhSachBaiHienTai[indexPlayer].Remove(indexCard);
            _danhSachBaiBiLoai[indexPlayer].Add(indexCard);
            _danhSachBaiKhongTheDanh[indexPlayer].Clear();
            // Locks are rebuilt from the hand as it is after the card leaves, together with the
            // cards taken so far.
            _danhSachBaiKhongTheDanh[indexPlayer].AddRange(GameRules.danhSachBaiKhoa(_danhSachBaiDaAn[indexPlayer], _danhSachBaiHienTai[indexPlayer]));

            string str = string.Empty;
            foreach (var i in _danhSachBaiKhongTheDanh[indexPlayer])
            {
                str += AILab.Card.GetName(i) + " ";
            }

            str += " Danh sach bai da An ";
            foreach (var i in _danhSachBaiDaAn[indexPlayer])
            {
                str += AILab.Card.GetName(i) + " ";
            }

            str += " Danh sach bai hien tai ";
            foreach (var i in _danhSachBaiHienTai[indexPlayer])
            {
                str += AILab.Card.GetName(i) + " ";
            }

            Debug.LogWarning("Sau khi an, nguoi choi " + indexPlayer + " Khong the danh: " + str);

        }

        /// <summary>
        /// Ends a game that ran out without a win. Each hand is scored by GameRules.TinhDiem, then
        /// the seats are ranked, paid and checked for empty balances, in that order.
        /// </summary>
        protected virtual void KetThucVanBaiDiem()
        {
            List<int> listDiem = new List<int>();
            // Init assigns keys 0..SoNguoiChoi-1 in order, and listDiem[i] is then read as seat
            // i's points.
            foreach (var c in _danhSachBaiHienTai)
            {
                listDiem.Add(GameRules.TinhDiem(c.Value));
            }

            XepHangVanBaiDiem(listDiem);

            if (ThanhDebug)
            {
                UnityEngine.Debug.Log("Ket Thuc Van Bai Diem");
                for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
                {
                    UnityEngine.Debug.Log("Nguoi choi " + i + ": " + listDiem[i]);
                }
            }

            // Pays from the ranks just computed, including any 5 set by HaBai during the game.
            TinhXu(_danhSachXepHang);

            DuoiNguoiChoi();
        }

        // Xep Hang
        protected void XepHangVanBaiDiem(List<int> listDiem)
        {
            List<int> nguoiDaXepHang = new List<int>();
            List<int> tempList = new List<int>(listDiem);
            tempList.Sort();

            int hang = 1;
            bool daXepTheoThuTuHa = false;
            // Special case: four seats are ranked and all hold 5. Every seat is then re-ranked by
            // points and the 5 values are overwritten.
            if (_danhSachXepHang.Count == 4)
            {
                List<int> tempX = new List<int>();
                foreach (var i in _danhSachXepHang)
                {
                    tempX.Add(i.Value);
                }
                var index = tempX.FindIndex(x => x != 5);
                if (index == -1)
                {
                    UnityEngine.Debug.LogWarning("5 thang bang 5");
                    // Xep theo thu tu Ha Bai
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        List<int> listEqual = new List<int>();
                        for (int j = 0; j < listDiem.Count; j++)
                        {
                            if (listDiem[j] == tempList[i])
                            {
                                listEqual.Add(j);
                            }
                        }
                        if (listEqual.Count > 1)
                        {
                            // Tim Thu Tu Ha Theo Luot
                            var tempHa = new List<int>();
                            foreach (var i2 in listEqual)
                            {
                                UnityEngine.Debug.LogWarning(i2);
                            }
                            foreach (var k in listEqual)
                            {
                                tempHa.Add(_thuTuHaBai.IndexOf(k));
                            }
                            // For each tied seat, counts the tied seats that laid down earlier.
                            // Example: points [20,15,20,30] with _thuTuHaBai [1,2,3,0]. Seat 1
                            // takes rank 1. The 20-point tie is seats 0 and 2, found at positions
                            // 3 and 1, giving offsets [1,0]: seat 2 gets rank 2, seat 0 gets rank
                            // 3, and seat 3 then gets rank 4.
                            var thuHangTrongNhom = tempHa.Select(x => tempHa.Count(y => y < x)).ToList();
                            for (int j = 0; j < listEqual.Count; j++)
                            {
                                _danhSachXepHang[listEqual[j]] = hang + thuHangTrongNhom[j];
                            }

                            hang += listEqual.Count;
                            // Skips the rest of the tied group in tempList; the loop's own i++
                            // then moves past its last member.
                            i += (listEqual.Count - 1);
                        }
                        else
                        {
                            // Only one seat has this score, so FindIndex finds that seat.
                            var x = listDiem.FindIndex(x1 => x1 == tempList[i]);
                            _danhSachXepHang[x] = hang++;
                        }
                    }
                    daXepTheoThuTuHa = true;
                }
            }
            // General case: seats that already have a rank, such as those holding 5, keep their
            // value and are skipped, while ranks count up from 1 over the others.
            if (!daXepTheoThuTuHa)
            {
                foreach (var i in tempList)
                {
                    // listY repeats the score once per seat that has it, so its Count is the size
                    // of the tie; indexH is the first seat with that score.
                    var listY = listDiem.FindAll(x => x == i);
                    var indexH = listDiem.FindIndex(x => x == i);
                    // Once a tied group is ranked, later copies of the same score in tempList are
                    // skipped here.
                    if (nguoiDaXepHang.Contains(indexH))
                    {
                        continue;
                    }
                    switch (listY.Count)
                    {
                        case 1:
                            if (!_danhSachXepHang.ContainsKey(indexH))
                            {
                                _danhSachXepHang[indexH] = hang++;
                                nguoiDaXepHang.Add(indexH);
                            }
                            break;
                        // All four scores are equal, so ranks restart at 1. Unranked seats are
                        // marked -1 for the moment and then numbered in lay-down order.
                        case 4:
                            hang = 1;
                            foreach (var i2 in _thuTuHaBai)
                            {
                                if (!_danhSachXepHang.ContainsKey(i2))
                                {
                                    _danhSachXepHang[i2] = -1;
                                }
                            }
                            foreach (var i2 in _thuTuHaBai)
                            {
                                if (_danhSachXepHang[i2] == -1)
                                {
                                    _danhSachXepHang[i2] = hang++;
                                    nguoiDaXepHang.Add(i2);
                                }
                            }
                            break;
                        // Two or three seats tie, and they are ranked in lay-down order. Example:
                        // points [10,25,10,40], seat 3 already at 5, _thuTuHaBai [2,3,0,1]. Seat 2
                        // gets 1 and seat 0 gets 2; the later score 25 gives seat 1 rank 3, and
                        // seat 3 keeps 5.
                        default:
                            foreach (var i2 in _thuTuHaBai)
                            {
                                // Seats missing from _thuTuHaBai are not ranked in this branch.
                                if (listY.Contains(listDiem[i2]) && !_danhSachXepHang.ContainsKey(i2))
                                {
                                    _danhSachXepHang[i2] = hang++;
                                    nguoiDaXepHang.Add(i2);
                                }
                            }
                            break;
                    }
                    listY.Clear();
                }
            }

            foreach (var i in _danhSachXepHang)
            {
                if (i.Value == 1)
                {
                    _nguoiChoiDauTien = i.Key;
                    return;
                }
            }
        }

        /// <summary>
        /// Ends a game won by the current seat. It ranks first, then lays down the winner's
        /// remaining sets, then pays and checks balances. TinhXuU may overwrite one seat's rank
        /// with -1, so it has to run after XepHangVanBaiU.
        /// </summary>
        protected virtual void KetThucVanBaiU()
        {
            XepHangVanBaiU(_turnManager.GetCurrentTurn());
            // ha bài
            HaBai(_turnManager.GetCurrentTurn());

            // Debug
            if (ThanhDebug)
            {
                UnityEngine.Debug.Log("Ket Thuc Van bai U");
                for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
                {
                    // Every seat has a key here, because XepHangVanBaiU assigns all of them.
                    UnityEngine.Debug.Log("_danhSachXepHang " + i + ": " + _danhSachXepHang[i]);
                }
            }

            int curTurn = _turnManager.GetCurrentTurn();
            TinhXuU(curTurn);
            // kiem tra nguoi choi het xu
            DuoiNguoiChoi();

        }
        /// <summary>
        /// Gives every seat 6 and the winner 0. The winner gets 10 instead if checkUTron accepts
        /// its sets from hand plus taken cards, together with its laid sets and sent cards. The
        /// winner also becomes the next game's first player.
        /// </summary>
        protected void XepHangVanBaiU(int nguoiChoiU)
        {
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                _danhSachXepHang[i] = 6;
            }
            _danhSachXepHang[nguoiChoiU] = 0; // xep thang index thang o
            _nguoiChoiDauTien = nguoiChoiU;

            var phomU = GameRules.danhSachPhomHa(_danhSachBaiHienTai[nguoiChoiU], _danhSachBaiDaAn[nguoiChoiU]);
            if (_gameRule.checkUTron(phomU, _danhSachPhomHa[nguoiChoiU], _danhSachBaiGuiCuThe[nguoiChoiU]))
            {
                _danhSachXepHang[nguoiChoiU] = 10;
                _nguoiChoiDauTien = nguoiChoiU;
            }
        }

        /// <summary>
        /// Rebalances discard piles after a take by moving cards onto the previous seat's pile,
        /// which has just lost the taken card. At most one card comes from the next seat, and one
        /// from the seat two back or else from the current seat. A pile gives a card only when it
        /// is strictly larger than the piles it is compared with, and it gives its newest card.
        /// </summary>
        protected virtual void ChuyenBai()
        {
            int curTurn = _turnManager.GetCurrentTurn();
            int nextTurn = _turnManager.GetNextTurn(curTurn);
            int prevTurn = _turnManager.GetPrevTurn(curTurn);
            int prevTurnPrev = _turnManager.GetPrevTurn(prevTurn);
            // Read once. The first move never touches the current seat's pile, so this count stays
            // valid for the second.
            int countBoBai = _danhSachBaiBiLoai[curTurn].Count;
            int laBaiChuyen;
            // Example: seat 2 takes, with prevTurn 1, nextTurn 3, prevTurnPrev 0, and piles 0:2,
            // 1:1, 2:1, 3:1 after the take. Seat 3 is not larger, so nothing moves here. Seat 0
            // has 2, more than both 1 and 1, so its newest card moves to seat 1, leaving piles of
            // 1 and 2.
            if (_danhSachBaiBiLoai[nextTurn].Count > _danhSachBaiBiLoai[prevTurn].Count && _danhSachBaiBiLoai[nextTurn].Count > countBoBai)
            {
                laBaiChuyen = _danhSachBaiBiLoai[nextTurn][_danhSachBaiBiLoai[nextTurn].Count - 1];
                _danhSachBaiBiLoai[prevTurn].Add(laBaiChuyen);
                _danhSachBaiBiLoai[nextTurn].Remove(laBaiChuyen);
                // A pile left at exactly three cards records which seat's take caused the move.
                if (_danhSachBaiBiLoai[nextTurn].Count == 3)
                {
                    _danhSachLamTaiLuot[nextTurn] = curTurn;
                }
            }
            if (_danhSachBaiBiLoai[prevTurnPrev].Count > _danhSachBaiBiLoai[prevTurn].Count)
            {
                if (_danhSachBaiBiLoai[prevTurnPrev].Count > countBoBai)
                {
                    laBaiChuyen = _danhSachBaiBiLoai[prevTurnPrev][_danhSachBaiBiLoai[prevTurnPrev].Count - 1];
                    _danhSachBaiBiLoai[prevTurn].Add(laBaiChuyen);
                    _danhSachBaiBiLoai[prevTurnPrev].Remove(laBaiChuyen);
                    if (_danhSachBaiBiLoai[prevTurnPrev].Count == 3)
                    {
                        _danhSachLamTaiLuot[prevTurnPrev] = curTurn;
                    }
                }
                else if (countBoBai > _danhSachBaiBiLoai[prevTurn].Count)
                {
                    laBaiChuyen = _danhSachBaiBiLoai[curTurn][countBoBai - 1];
                    _danhSachBaiBiLoai[prevTurn].Add(laBaiChuyen);
                    _danhSachBaiBiLoai[curTurn].Remove(laBaiChuyen);
                }
            }
        }

        /// <summary>
        /// Same steps as HaBai(int), but sets are looked for in the given cards plus taken cards
        /// instead of the whole hand; the set cards are still removed from _danhSachBaiHienTai.
        /// </summary>
        protected virtual void HaBai(List<int> dsQuanBaiHa, int currentTurn)
        {
            UnityEngine.Debug.Log("Player " + currentTurn + " ha Bai CurrentTurn not only!");
            _thuTuHaBai.Add(currentTurn);
            var phomHa = GameRules.danhSachPhomHa(dsQuanBaiHa, _danhSachBaiDaAn[currentTurn]);
            if (ThanhDebug)
            {
                if (phomHa.ContainsKey(0))
                {
                    UnityEngine.Debug.Log("So phom: " + phomHa.Count);
                    for (int i = 0; i < phomHa.Count; i++)
                    {
                        UnityEngine.Debug.Log("Phom so: " + i);
                        foreach (var j in phomHa[i])
                        {
                            UnityEngine.Debug.Log("Cac quan co the ha: " + AILab.Card.GetName(j));
                        }
                    }
                }
            }
            if (phomHa.Count == 0)
            {
                if (_danhSachPhomHa[currentTurn] == null)
                {
                    _danhSachXepHang[currentTurn] = 5;
                }
            }
            else
            {
                if (_danhSachXepHang.ContainsKey(currentTurn) && _danhSachXepHang[currentTurn] == 5)
                {
                    _danhSachXepHang.Remove(currentTurn);
                    UnityEngine.Debug.Log("Remove5");
                }

                if (_danhSachPhomHa[currentTurn] == null)
                {
                    _danhSachPhomHa[currentTurn] = phomHa;
                    if (_danhSachBaiDaAn[currentTurn].Count != 0)
                    {
                        _danhSachBaiDaAn[currentTurn].Clear();
                    }
                    if (ThanhDebug)
                    {
                        UnityEngine.Debug.Log("Habai");
                    }
                }
                else
                {
                    int count = _danhSachPhomHa[currentTurn].Count;
                    foreach (var i in phomHa.Values)
                    {
                        _danhSachPhomHa[currentTurn].Add(count, i);
                        count++;
                    }
                    if (ThanhDebug)
                    {
                        UnityEngine.Debug.Log("HaThem");
                    }
                }
                foreach (var i in phomHa.Values)
                {
                    foreach (var j in i)
                    {
                        _danhSachBaiHienTai[currentTurn].Remove(j);
                    }
                }
            }
            // lam nhiem vu cua an bai
            foreach (var i in _danhSachBaiDaAn[currentTurn])
            {
                if (_danhSachBaiHienTai[currentTurn].Contains(i))
                {
                    _danhSachBaiHienTai[currentTurn].Remove(i);
                }
            }
            _danhSachBaiDaAn[currentTurn].Clear();
            _danhSachBaiDaAn[currentTurn] = new List<int>();
        }

        /// <summary>
        /// Lays down every set GameRules.danhSachPhomHa finds in the hand plus taken cards, records
        /// the lay-down order and empties the taken list. A first lay-down stores the set
        /// dictionary as it is; later ones append sets under the next free numbers. No sets on a
        /// seat that has never laid down gives rank 5, and finding sets removes an earlier 5.
        /// </summary>
        protected virtual void HaBai(int currentTurn)
        {
            UnityEngine.Debug.Log("Player " + currentTurn + " ha Bai CurrentTurn only!");
            _thuTuHaBai.Add(currentTurn);
            var phomHa = GameRules.danhSachPhomHa(_danhSachBaiHienTai[currentTurn], _danhSachBaiDaAn[currentTurn]);
            if (ThanhDebug)
            {
                if (phomHa.Count != 0)
                {
                    UnityEngine.Debug.Log("So phom: " + phomHa.Count);
                    string chuoiPhom = string.Empty;
                    for (int i = 0; i < phomHa.Count; i++)
                    {
                        chuoiPhom += "[";
                        foreach (var j in phomHa[i])
                        {
                            chuoiPhom += " " + AILab.Card.GetName(j);
                        }
                        chuoiPhom += " ]";
                    }
                }
            }
            if (phomHa.Count == 0)
            {
                if (_danhSachPhomHa[currentTurn] == null)
                {
                    _danhSachXepHang[currentTurn] = 5;
                }
            }
            else
            {
                if (_danhSachXepHang.ContainsKey(currentTurn) && _danhSachXepHang[currentTurn] == 5)
                {
                    _danhSachXepHang.Remove(currentTurn);
                }

                if (_danhSachPhomHa[currentTurn] == null)
                {
                    _danhSachPhomHa[currentTurn] = phomHa;
                    // On a first lay-down the taken list is emptied here, so the loop after the
                    // branch has nothing left to remove.
                    if (_danhSachBaiDaAn[currentTurn].Count != 0)
                    {
                        _danhSachBaiDaAn[currentTurn].Clear();
                    }
                }
                else
                {
                    // New sets are numbered from the current count: with sets 0 and 1 laid, the
                    // next ones become 2 and 3. This needs the existing keys to be 0..Count-1, or
                    // Add throws on a repeated key.
                    int count = _danhSachPhomHa[currentTurn].Count;
                    foreach (var i in phomHa.Values)
                    {
                        _danhSachPhomHa[currentTurn].Add(count, i);
                        count++;
                    }
                    if (ThanhDebug)
                    {
                        UnityEngine.Debug.Log("HaThem");
                    }
                }
                foreach (var i in phomHa.Values)
                {
                    foreach (var j in i)
                    {
                        _danhSachBaiHienTai[currentTurn].Remove(j);
                    }
                }
            }
            // lam nhiem vu cua an bai
            foreach (var i in _danhSachBaiDaAn[currentTurn])
            {
                if (_danhSachBaiHienTai[currentTurn].Contains(i))
                {
                    _danhSachBaiHienTai[currentTurn].Remove(i);
                }
            }
            _danhSachBaiDaAn[currentTurn].Clear();
            _danhSachBaiDaAn[currentTurn] = new List<int>();
        }

        /// <summary>
        /// Same as GuiBai(int), except that only the given cards are offered to DanhSachBaiGui.
        /// </summary>
        protected virtual void GuiBai(List<int> dsQuanBaiGui, int currentTurn)
        {
            var danhSachGuiBai = new Dictionary<int, List<int>>[4];
            _gameRule.DanhSachBaiGui(currentTurn, dsQuanBaiGui, _danhSachPhomHa, _thuTuHaBai, GetThongSoVanBai).CopyTo(danhSachGuiBai, 0);
            for (int j = 0; j < _thongSoVanBai.SoNguoiChoi; j++)
            {
                foreach (var i in danhSachGuiBai[j].Keys)
                {
                    foreach (var x in danhSachGuiBai[j][i])
                    {
                        _danhSachPhomHa[j][i].Add(x);
                        _danhSachBaiGuiCuThe[currentTurn].Add(x);
                        _danhSachBaiHienTai[currentTurn].Remove(x);
                    }
                }
            }
        }

        /// <summary>
        /// Sends cards from the hand onto laid sets as chosen by DanhSachBaiGui. For each target
        /// seat and set number, the cards are appended to that set, recorded as sent by the current
        /// seat and removed from its hand.
        /// </summary>
        protected virtual void GuiBai(int currentTurn)
        {
            var danhSachGuiBai = new Dictionary<int, List<int>>[4];
            // CopyTo into a four-slot array needs the returned array to have at most four entries.
            // Entries must be non-null for every seat below SoNguoiChoi, and each target set must
            // already exist in _danhSachPhomHa.
            _gameRule.DanhSachBaiGui(currentTurn, _danhSachBaiHienTai[currentTurn], _danhSachPhomHa, _thuTuHaBai, GetThongSoVanBai).CopyTo(danhSachGuiBai, 0);
            for (int j = 0; j < _thongSoVanBai.SoNguoiChoi; j++)
            {
                foreach (var i in danhSachGuiBai[j].Keys)
                {
                    foreach (var x in danhSachGuiBai[j][i])
                    {
                        _danhSachPhomHa[j][i].Add(x);
                        _danhSachBaiGuiCuThe[currentTurn].Add(x);
                        _danhSachBaiHienTai[currentTurn].Remove(x);
                    }
                }
            }
        }

        // Tinh Xu An
        protected List<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong> soXuThayDoi;
        /// <summary>
        /// Pays for a take. GameRules.TinhXuAnBai returns one change per seat, which is stored
        /// re-keyed and added to that seat's balance with ThemXu. The returned list must have at
        /// least SoNguoiChoi entries.
        /// </summary>
        protected virtual void TinhXuAn(int nguoiChoiAn)
        {
            soXuThayDoi = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong>();
            List<long> list = _gameRule.TinhXuAnBai(nguoiChoiAn, _danhSachBaiBiLoai, _thongSoVanBai.SoNguoiChoi, GetThongTinNguoiChoi, GetThongSoVanBai);

            int num = 0;
            foreach (long current in list)
            {
                this.soXuThayDoi.Add(current);
                var xu = this.soXuThayDoi[num];
                // The element is read out, re-keyed and stored back by index, so the re-keyed
                // value ends up in the list itself.
                xu.RandomizeCryptoKey();
                this.soXuThayDoi[num++] = xu;
            }
            for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
            {
                this._thongTinNguoiChoi[i].ThemXu(this.soXuThayDoi[i]);
            }
        }

        /// <summary>
        /// Pays the end of a points game from the rank map, storing and applying the changes the
        /// same way TinhXuAn does.
        /// </summary>
        protected virtual void TinhXu(Dictionary<int, int> xepHang)
        {
            this.soXuThayDoi = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong>();
            List<long> list = _gameRule.TinhXuVanBaiDiem(xepHang, GetThongTinNguoiChoi, GetThongSoVanBai);
            int num = 0;
            foreach (long current in list)
            {
                this.soXuThayDoi.Add(current);
                var xu = this.soXuThayDoi[num];
                xu.RandomizeCryptoKey();
                this.soXuThayDoi[num++] = xu;
            }

            for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
            {
                this._thongTinNguoiChoi[i].ThemXu(this.soXuThayDoi[i]);
            }
        }

        /// <summary>
        /// Pays a win. GameRules.DenBai, given the winner's count of taken cards, may name one
        /// seat, whose rank becomes -1 before TinhXuVanBaiU computes the changes. TinhXuVanBaiU is
        /// given the winner, the winner's rank and that seat.
        /// </summary>
        protected virtual void TinhXuU(int nguoiChoiU)
        {
            int nguoiDenBai = _gameRule.DenBai(_soQuanBaiDaAn[nguoiChoiU], _thongSoVanBai, nguoiChoiU);
            if (ThanhDebug)
            {
                UnityEngine.Debug.Log("NguoiDenBaix: " + nguoiDenBai + "ncu " + nguoiChoiU + " " + _soQuanBaiDaAn[nguoiChoiU]);
            }
            // DenBai returning -1 means no seat is named and the ranks stay as they are.
            if (nguoiDenBai != -1)
            {
                _danhSachXepHang[nguoiDenBai] = -1;
                UnityEngine.Debug.Log("Xep Hang Lai " + nguoiDenBai + ": " + _danhSachXepHang[nguoiDenBai]);
            }
            if (ThanhDebug)
            {
                UnityEngine.Debug.Log("NguoiDenBai: " + nguoiDenBai);
            }
            this.soXuThayDoi = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong>();
            List<long> list = _gameRule.TinhXuVanBaiU(nguoiChoiU, _danhSachXepHang[nguoiChoiU], nguoiDenBai, GetThongTinNguoiChoi, GetThongSoVanBai);
            int num = 0;
            foreach (long current in list)
            {
                this.soXuThayDoi.Add(current);
                var xu = this.soXuThayDoi[num];
                xu.RandomizeCryptoKey();
                this.soXuThayDoi[num++] = xu;
            }
            for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
            {
                this._thongTinNguoiChoi[i].ThemXu(this.soXuThayDoi[i]);
            }
        }

        /// <summary>
        /// Only logs seats whose balance is zero or below; no seat is removed here.
        /// </summary>
        protected virtual void DuoiNguoiChoi()
        {
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                if (_thongTinNguoiChoi[i].SoXu <= 0)
                {
                    UnityEngine.Debug.Log("Nguoi choi " + i + " het tien, out game !!");
                }
            }
        }

        // Danh Sach bài
        public List<int> ThuTuHaBai
        {
            get { return _thuTuHaBai; }
        }

        /// <summary>
        /// These accessors return the live collections, so callers such as GameRules or the AI see
        /// and change this game's state directly.
        /// </summary>
        public Dictionary<int, List<int>>[] GetDanhSachPhomHa()
        {
            return _danhSachPhomHa;
        }

        public Dictionary<int, List<int>> DanhSachBaiBiLoai
        {
            get { return _danhSachBaiBiLoai; }
        }

        public Dictionary<int, List<int>> GetDanhSachBaiDaAn()
        {
            return _danhSachBaiDaAn;
        }

        public Dictionary<int, List<int>> GetDanhSachBaiHienTai()
        {
            return _danhSachBaiHienTai;
        }

        public Dictionary<int, List<int>> GetDanhSachBaiKhongTheDanh()
        {
            return _danhSachBaiKhongTheDanh;
        }

        /// <summary>
        /// Works on a copy of the hand minus locked cards, leaving the hand itself untouched.
        /// Locked cards not in the hand, such as taken ones, are simply not found by Remove.
        /// </summary>
        protected List<int> GetDanhSachBaiCoTheDanh(int indexPlayer)
        {
            List<int> temp = new List<int>(_danhSachBaiHienTai[indexPlayer]);
            foreach (var i in _danhSachBaiKhongTheDanh[indexPlayer])
            {
                temp.Remove(i);
            }
            return temp;
        }

        public ThongSoVanBai GetThongSoVanBai
        {
            get { return _thongSoVanBai; }
        }

        public List<ThongTinNguoiChoi> GetThongTinNguoiChoi
        {
            get { return _thongTinNguoiChoi; }
        }

        // Tao Bai
        protected virtual void ChiaBai()
        {
            List<int> listXaoBai = XaoBai();
            // Deals nine cards per seat plus one extra. With four seats n is 37: indices 0..35 go
            // round-robin, index i to seat i % 4, so each seat gets 9. Index 36 goes to
            // _nguoiChoiDauTien as a tenth card, and the 15 cards from index 37 on become the draw
            // pile.
            int n = _thongSoVanBai.SoNguoiChoi * 9 + 1;
            int i = 0;

            CombinationTest combinationTest = new CombinationTest();

            for (; i < n - 1; i += 1)
            {
                this._danhSachBaiBanDau[i % this._thongSoVanBai.SoNguoiChoi].Add(listXaoBai[i]);
                this._danhSachBaiHienTai[i % this._thongSoVanBai.SoNguoiChoi].Add(listXaoBai[i]);
            }

            this._danhSachBaiBanDau[_nguoiChoiDauTien].Add(listXaoBai[i]);
            this._danhSachBaiHienTai[_nguoiChoiDauTien].Add(listXaoBai[i]);
            // GetRange(n, 52 - n) starts after the extra card, so no card is both dealt and left
            // in the pile.
            this._danhSachBaiDeBoc.AddRange(listXaoBai.GetRange(n, 52 - n));
        }

        protected virtual void ChiaBaiHardCode()
        {
            // XaoBaiHardCode fills the hands of seats 0 to 3 itself, and everything it returns
            // goes into the draw pile. This needs Init to have created lists for four seats.
            List<int> listXaoBai = XaoBaiHardCode();

            CombinationTest combinationTest = new CombinationTest();

            this._danhSachBaiDeBoc.AddRange(listXaoBai);
            Debug.LogError("_danhSachBaiDeBoc " + this._danhSachBaiDeBoc.Count);
        }

        protected List<int> XaoBai()
        {
            List<int> listBaiNen = new List<int>();
            for (int i = 0; i < 52; i++)
                listBaiNen.Add(i);

            // Each position is swapped with a random position at or after it (Fisher-Yates).
            for (int i = 0; i < 52; i++)
            {
                // Unity's integer Random.Range excludes its upper bound, so rd falls in i..51.
                int rd = UnityEngine.Random.Range(i, 52);
                int tg = listBaiNen[i];
                listBaiNen[i] = listBaiNen[rd];
                listBaiNen[rd] = tg;
            }

            if (Debug.isDebugBuild)
                Debug.Log("XAO BAI.... Done!");
            return listBaiNen;
        }

        /// <summary>
        /// Builds a fixed test deal. Seats 0 and 3 get the listed cards, ten and nine of them, and
        /// the deck is shuffled twice. Those cards are removed, seats 1 and 2 each get the next
        /// nine remaining cards, and the 15 left over are returned.
        /// </summary>
        protected List<int> XaoBaiHardCode()
        {
            List<int> listBaiNen = new List<int>();

            List<int> baiBanDauNguoiChoi0 = new List<int>()
            { 29 ,37 ,41 ,49 ,3 ,51 ,7 ,11 ,4 ,23 };

            List<int> baiBanDauNguoiChoi3 = new List<int>()
            { 33 ,48 ,1 ,6 ,9 ,12 ,42 ,31 ,47 };

            for (int i = 0; i < 52; i++)
                listBaiNen.Add(i);

            for (int i = 0; i < 52; i++)
            {
                int rd = UnityEngine.Random.Range(i, 52);
                int tg = listBaiNen[i];
                listBaiNen[i] = listBaiNen[rd];
                listBaiNen[rd] = tg;
            }

            for (int i = 0; i < 52; i++)
            {
                int rd = UnityEngine.Random.Range(i, 52);
                int tg = listBaiNen[i];
                listBaiNen[i] = listBaiNen[rd];
                listBaiNen[rd] = tg;
            }

            this._danhSachBaiBanDau[0].AddRange(baiBanDauNguoiChoi0);
            this._danhSachBaiHienTai[0].AddRange(baiBanDauNguoiChoi0);

            foreach (var i in baiBanDauNguoiChoi0)
            {
                listBaiNen.Remove(i);
            }

            foreach (var i in baiBanDauNguoiChoi3)
            {
                listBaiNen.Remove(i);
            }

            this._danhSachBaiBanDau[3].AddRange(baiBanDauNguoiChoi3);
            this._danhSachBaiHienTai[3].AddRange(baiBanDauNguoiChoi3);

            // Seat 1's cards are removed before seat 2's nine are taken, so the two hands do not
            // overlap.
            this._danhSachBaiBanDau[1].AddRange(listBaiNen.GetRange(0, 9));
            this._danhSachBaiHienTai[1].AddRange(listBaiNen.GetRange(0, 9));

            foreach (var i in _danhSachBaiBanDau[1])
            {
                listBaiNen.Remove(i);
            }
            this._danhSachBaiBanDau[2].AddRange(listBaiNen.GetRange(0, 9));
            this._danhSachBaiHienTai[2].AddRange(listBaiNen.GetRange(0, 9));

            foreach (var i in _danhSachBaiBanDau[2])
            {
                listBaiNen.Remove(i);
            }

            if (Debug.isDebugBuild)
                Debug.Log("XAO BAI.... Done!");
            return listBaiNen;
        }
    }
}
