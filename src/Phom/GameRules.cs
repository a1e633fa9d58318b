/*
 * Works out card-game rules on integer card codes, where code / 4 gives a rank and code % 4 gives
 * a suit. It finds same-rank groups (cards with equal code / 4) and same-suit runs (codes 4 apart)
 * of three or more cards, plus looser pairs and near-runs used for sorting a hand. The instance
 * group finders share two exclusion lists: kiemTraPhom and kiemTraCa clear and refill them, and
 * CheckPhom, CheckCa and their helpers skip whatever is listed there. So results from direct calls
 * depend on the last grouping pass. The static finders (getPhomesDoc, getPhomesNgang, getPhoms,
 * danhSachPhomHa) do not touch that state. They list every candidate and keep the one with the
 * highest TinhDiem total. Other methods check end-of-round conditions, work out which hand cards
 * can be added to other players' laid melds, and build per-seat coin deltas, indexed by seat, that
 * are capped by each player's coins.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Phom
{
    /// <summary>
    /// Holds one Enviroment reference and two exclusion lists that are mutated by the grouping
    /// passes. An instance should not be shared by code that runs grouping passes on different
    /// hands at once.
    /// </summary>
    public class GameRules
    {
        /// <summary>
        /// Read only by CheckPhomNgang, which asks it for the cards each player has already taken,
        /// to decide which card of a four-card same-rank group to give up.
        /// </summary>
        private Enviroment _enviroment;
        /// <summary>
        /// Cards already put into a group by the current kiemTraPhom pass. CheckPhomNgang,
        /// CheckPhomNgang2, CheckPhomDoc and CheckPhomDoc2 skip these cards, so one card is not
        /// counted in two groups. Both kiemTraPhom overloads clear the list at their start.
        /// </summary>
        private List<int> _danhSachPhomDaKiemTra = new List<int>();
        /// <summary>
        /// Cards already put into a pair or near-run by the current kiemTraCa pass. Only
        /// CheckCaNgang skips them; the run half of CheckCaDoc does not look at this list.
        /// </summary>
        private List<int> _danhSachCaDaKiemTra = new List<int>();

        /// <summary>
        /// The environment is stored as given and is first used when CheckPhomNgang needs the
        /// taken-card lists.
        /// </summary>
        public GameRules(Enviroment env)
        {
            _enviroment = env;
        }
        /// <summary>
        /// Returns true only when every list in the dictionary holds at least four cards. An empty
        /// dictionary also returns true, because the loop never runs. Example: lists of sizes 4, 4,
        /// 3 make the third entry return false.
        /// </summary>
        public static bool CheckKetThuc(Dictionary<int, List<int>> danhSachBaiBiLoai)
        {
            foreach(var danhSachBai in danhSachBaiBiLoai)
            {
                if (danhSachBai.Value.Count < 4)
                {
                    return false; 
                }    
            }
            return true;
        }
        /// <summary>
        /// True once four or more entries are recorded; for instance four seats in the list gives
        /// true and three gives false.
        /// </summary>
        public static bool CheckTaiLuot(List<int> thuTuHa)
        {
            if (thuTuHa.Count >= 4)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same threshold of four as CheckTaiLuot, applied to a single card list.
        /// </summary>
        public bool CheckHa(List<int> danhSachBaiBiLoai)
        {
            if (danhSachBaiBiLoai.Count >= 4)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the same-rank group around laBai from danhSachBai, leaving out cards in the
        /// exclusion list. laBai is put first even if it is not in the hand. Fewer than three cards
        /// gives an empty list. With four cards it tries to release one card that also forms a
        /// same-suit run, so that card can serve both uses. Example: laBai 20 with 21, 22 and 23 in
        /// hand gives [20, 21, 22, 23] before that reduction step.
        /// </summary>
        public List<int> CheckPhomNgang(int laBai, List<int> danhSachBai)
        {
            List<int> ketQuaPhom = new List<int>();
            // The run checks below read this copy rather than the caller's list.
            List<int> danhSachBai2 = new List<int>(danhSachBai);
            ketQuaPhom.Clear();
            ketQuaPhom.Add(laBai);
            // Integer division by 4 gives the rank shared by all members of a same-rank group.
            int laBaiSo = laBai / 4;
            foreach (int quanBai in danhSachBai)
            {
                // The inequality test keeps laBai from being added twice when it is also in the
                // hand.
                if (quanBai != laBai && (quanBai / 4 == laBaiSo) && !_danhSachPhomDaKiemTra.Contains(quanBai))
                {
                    ketQuaPhom.Add(quanBai);
                }
            }
            // Two cards or fewer cannot make a group, so the caller sees an empty list and can
            // test Count >= 3.
            if (ketQuaPhom.Count < 3)
            {
                ketQuaPhom.Clear();
            }
            else if (ketQuaPhom.Count > 3)
            {
                // Reached only with four cards of one rank. The first member that also starts a
                // run of three or more decides the result, and the method returns at that point.
                List<int> tempPhom = new List<int>();
                // The list is modified only just before the return that follows, so the foreach
                // never resumes over a changed list.
                foreach (int item in ketQuaPhom)
                {
                    tempPhom.Clear();
                    // Values are the per-player lists of taken cards; isDaAn becomes true if the
                    // current member appears in any of them.
                    var danhSachBaiDaAn = _enviroment.GetDanhSachBaiDaAn();
                    bool isDaAn = false;
                    foreach(var danhSachBaiBiAn in danhSachBaiDaAn.Values)
                    {
                        if(danhSachBaiBiAn.Contains(item))
                        {
                            isDaAn = true;
                        }
                    }
                    // The run is checked against the full copy, so cards held in the exclusion
                    // list still stop the run through CheckPhomDoc2.
                    tempPhom = CheckPhomDoc2(item, danhSachBai2);
                    // A member with no run of three or more is skipped, and the next member is
                    // tried.
                    if (tempPhom.Count >= 3)
                    {

                        //Trục để lại quân phom đọc để lấy 3 phom.
                        if (isDaAn)
                        {
                            // Counts how many taken cards lie in that run. Exactly one means this
                            // member can be dropped from the group, because the run can still
                            // carry that single taken card. Any other count ends the loop with all
                            // four cards kept.
                            int qbda = 0;
                            foreach (var danhSachBaiBiAn in danhSachBaiDaAn.Values)
                            {
                                foreach(var quan in danhSachBaiBiAn)
                                {
                                    if(tempPhom.Contains(quan))
                                    {
                                        qbda++;
                                        Debug.Log("So qbda = " + qbda);  
                                    }    
                                }    
                            }    
                            //Chi xoa phan tu dang bi an!
                            if(qbda == 1)
                            {
                                // The group keeps three cards and the taken member stays free for
                                // its run.
                                ketQuaPhom.Remove(item);
                            }    
                            else
                            {
                                // Leaving the loop here returns the full four-card group from the
                                // final return.
                                break;
                            }    
                        }
                        else
                        {
                            //Neu khong bi an xoa luon!
                            ketQuaPhom.Remove(item);
                        }
                        // Taken and non-taken members both end here once one member with a run has
                        // been handled.
                        return ketQuaPhom;
                    }
                }
            }
            // Reached with three cards, with an empty list, after the break above, or when no
            // member of a four-card group also forms a run.
            return ketQuaPhom;
        }
        /// <summary>
        /// Same-rank scan that honours the exclusion list but never trims a four-card group.
        /// CheckPhomDoc and kiemTraPhom use it to test whether a card also has a same-rank group.
        /// </summary>
        private List<int> CheckPhomNgang2(int laBai, List<int> danhSachBai)
        {
            List<int> ketQuaPhom = new List<int>();
            ketQuaPhom.Clear();
            ketQuaPhom.Add(laBai);
            int laBaiSo = laBai / 4;
            foreach (int quanBai in danhSachBai)
            {
                if (quanBai != laBai && (quanBai / 4 == laBaiSo) && !_danhSachPhomDaKiemTra.Contains(quanBai))
                {
                    ketQuaPhom.Add(quanBai);
                }

            }

            if (ketQuaPhom.Count < 3)
            {
                ketQuaPhom.Clear();
            }
            return ketQuaPhom;
        }

        /// <summary>
        /// Builds the same-suit run through laBai by stepping 4 codes down and then 4 up, while the
        /// card is in the hand and not excluded. Order is lower cards nearest first, then laBai,
        /// then higher cards. Example: laBai 20 with 16, 12 and 24 gives [16, 12, 20, 24]. That
        /// list is sorted to [12, 16, 20, 24] because it has more than three cards.
        /// </summary>
        public List<int> CheckPhomDoc(int laBai, List<int> danhSachBai)
        {
            List<int> ketQuaPhom = new List<int>();
            ketQuaPhom.Clear();
            List<int> danhSachBai2 = new List<int>(danhSachBai);


            // i counts steps away from laBai; it is reset before the upward walk.
            int i = 1;
            // The walk stops at the first missing or excluded card, so a run never skips a gap.
            while (danhSachBai.Contains(laBai - 4 * i) && !_danhSachPhomDaKiemTra.Contains(laBai - 4 * i))
            {
                ketQuaPhom.Add(laBai - 4 * i);
                i++;
            }
            // laBai is added even when it is not in danhSachBai, so the method can test a card
            // that is being offered.
            ketQuaPhom.Add(laBai);
            i = 1;
            while (danhSachBai.Contains(laBai + 4 * i) && !_danhSachPhomDaKiemTra.Contains(laBai + 4 * i))
            {
                ketQuaPhom.Add(laBai + 4 * i);
                i++;
            }
            // Fewer than three cards in a row is not a run; the empty list then skips the trimming
            // branch below.
            if (ketQuaPhom.Count < 3)
            {
                ketQuaPhom.Clear();
            }
            // Only runs longer than three are sorted and trimmed. A three-card run keeps the
            // nearest-first order from the walks.
            if (ketQuaPhom.Count > 3)
            {
                ketQuaPhom.Sort();
                int soMin = ketQuaPhom[0];
                int soMax = ketQuaPhom[ketQuaPhom.Count - 1];
                // If the lowest card also makes a same-rank group of three in the hand, it is
                // dropped from the run so the group can keep it. Example: [12, 16, 20, 24] with 13
                // and 14 in hand loses 12 and becomes [16, 20, 24].
                List<int> tempPhom = CheckPhomNgang2(soMin, danhSachBai2);
                if (tempPhom.Count >= 3)
                {
                    ketQuaPhom.Remove(soMin);
                }
                tempPhom.Clear();
                // The highest card is tested the same way, after the lowest.
                tempPhom = CheckPhomNgang2(soMax, danhSachBai2);
                if (tempPhom.Count >= 3)
                {
                    ketQuaPhom.Remove(soMax);
                }
            }
            // A result of three or more cards is ascending unless it came out of the walks with
            // exactly three cards.
            return ketQuaPhom;
        }
        /// <summary>
        /// Same run walk as CheckPhomDoc, without sorting or trimming. The result is in walk order:
        /// lower cards nearest first, then laBai, then higher cards.
        /// </summary>
        private List<int> CheckPhomDoc2(int laBai, List<int> danhSachBai)
        {
            List<int> ketQuaPhom = new List<int>();
            ketQuaPhom.Clear();


            int i = 1;

            while (danhSachBai.Contains(laBai - 4 * i) && !_danhSachPhomDaKiemTra.Contains(laBai - 4 * i))
            {
                ketQuaPhom.Add(laBai - 4 * i);
                i++;
            }
            ketQuaPhom.Add(laBai);
            i = 1;
            while (danhSachBai.Contains(laBai + 4 * i) && !_danhSachPhomDaKiemTra.Contains(laBai + 4 * i))
            {
                ketQuaPhom.Add(laBai + 4 * i);
                i++;
            }
            if (ketQuaPhom.Count < 3)
            {
                ketQuaPhom.Clear();
            }
            return  ketQuaPhom;
        }

        /// <summary>
        /// Picks between a run and a group when laBai has both. A run of more than three is sorted
        /// in place, and the group is returned, since the run can spare a card. Otherwise the
        /// higher TinhDiem total wins, and a tie goes to the group. Example: run [4, 8, 12] scores
        /// 2 + 3 + 4 = 9 and group [8, 9, 10] scores 3 + 3 + 3 = 9, so the group is returned.
        /// </summary>
        private List<int> chonPhom(List<int> phomDoc, List<int> phomNgang)
        {
            if (phomDoc.Count > 3)
            {
                phomDoc.Sort();
                return phomNgang;
            }
            else
            {
                if (TinhDiem(phomDoc) > TinhDiem(phomNgang))
                {
                    return phomDoc;
                }
                else
                {
                    return phomNgang;
                }
            }
        }

        /// <summary>
        /// Takes a copy of the hand without laBai, finds the cards with laBai's rank and gathers
        /// their combinations into a local list. The dictionary it returns is the one created at
        /// the top.
        /// </summary>
        public Dictionary<int, List<int>> checkPhomNgangNew(int laBai, List<int> danhSachBai, List<int> danhSachBaiDaAn)
        {
            Dictionary<int, List<int>> phomDayDu = new Dictionary<int, List<int>>();
            //Cho truong hop danh sach bai da su dung mot so la bai de tao thanh cac doc lap!
            List<int> danhSachBai_Tmp = new List<int>(danhSachBai);
            // Remove drops only the first copy of laBai, if any.
            if (danhSachBai_Tmp.Contains(laBai))
            {
                //Xoa luon quan bai vua bo, vi quan bai do gan nhu da duoc su dung rui, khong can kiem tra nua!
                danhSachBai_Tmp.Remove(laBai);
            }


            // These parallel lists hold each card's rank and suit, at the same index as the card
            // in the copy.
            var soList = danhSachBai_Tmp.Select(i => i / 4).ToList();
            var masuitList = danhSachBai_Tmp.Select(i => i % 4).ToList();
            int laBaiMaSuit = laBai % 4;
            int laBaiSo = laBai / 4;
            // Indexes of copy cards whose rank matches laBai, used to collect cardMatched.
            List<int> indexMatched = Enumerable.Range(0, soList.Count).Where(i => soList[i] == laBaiSo).ToList();
            List<int> cardMatched = new List<int>();
            if (indexMatched != null)
            {
                foreach (var item in indexMatched)
                {
                    cardMatched.Add(danhSachBai_Tmp[item]);
                }
                List<List<int>> result = new List<List<int>>();
                //Bo nhi! khong it hon 3 la bai.
                if (indexMatched.Count > 2)
                {
                    // Sizes run from 3 to one less than the match count; with exactly three
                    // matches the loop body does not execute.
                    for (int i = 3; i < indexMatched.Count; i++)
                    {
                        result.AddRange((Combinations(cardMatched, i)));
                    }
                }
            }
            return phomDayDu;
        }
        /// <summary>
        /// Best group or run containing laBai, given the current exclusion list. A value of -1
        /// means no card and returns an empty list at once. When both kinds exist, chonPhom
        /// decides; otherwise a run is preferred over a group.
        /// </summary>
        public List<int> CheckPhom(int laBai, List<int> danhSachBai)
        {
            List<int> kqCheckPhom = new List<int>();
            if (laBai == -1)
            {
                return kqCheckPhom;
            }
            List<int> kqPhomNgang = new List<int>();
            List<int> kqPhomDoc = new List<int>();
            kqPhomNgang = CheckPhomNgang(laBai, danhSachBai);
            kqPhomDoc = CheckPhomDoc(laBai, danhSachBai);
            // Both finders return either an empty list or three or more cards, so these tests mean
            // "found".
            if (kqPhomDoc.Count >= 3 && kqPhomNgang.Count >= 3)
            {
                kqCheckPhom = chonPhom(kqPhomDoc, kqPhomNgang);
                return kqCheckPhom;
            }
            else
            {
                if (kqPhomDoc.Count >= 3)
                {
                    return kqPhomDoc;
                }
                if (kqPhomNgang.Count >= 3)
                {
                    return kqPhomNgang;
                }
            }
            return kqCheckPhom;
        }
        /// <summary>
        /// Each card scores its rank plus one, so the lowest rank counts 1. Example: [0, 4, 8]
        /// scores 1 + 2 + 3 = 6. An empty list scores 0. Higher-ranked groups therefore win every
        /// best-choice comparison in this class.
        /// </summary>
        public static int TinhDiem(List<int> danhSachBai)
        {
            int diem = 0;
            foreach (int item in danhSachBai)
            {
                // Integer division drops the suit, so all four cards of one rank score alike.
                diem += item / 4 + 1;
            }
            return diem;
        }
        /// <summary>
        /// Looks up nguoiChoiU in the map, but only seats 0 to 3 are examined. A seat outside that
        /// range, or one with no entry, gives -1.
        /// </summary>
        public int DenBai(int nguoiChoiU, Dictionary<int, int> danhSachLamTaiLuot)
        {
            // The loop walks every seat only to log each entry; the lookup itself needs just the
            // nguoiChoiU key.
            for (int i = 0; i < 4; i++)
            {
                if (danhSachLamTaiLuot.ContainsKey(i))
                {
                    Debug.Log(danhSachLamTaiLuot[i] + " lam tai luot " + i);
                    if (i == nguoiChoiU)
                    {
                        Debug.Log("DenBai");
                        return danhSachLamTaiLuot[i];
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the seat before nguoiChoiU in turn order when that player has exactly three
        /// taken cards; any other count gives -1.
        /// </summary>
        public int DenBai(int soQuanBaiDaAnNCU, ThongSoVanBai thongSoVanBai, int nguoiChoiU)
        {
            if (soQuanBaiDaAnNCU == 3)
            {
                return GetPrevTurn(nguoiChoiU, thongSoVanBai);
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Plain minimum of two longs, used to cap every coin amount below.
        /// </summary>
        private long min(long a, long b)
        {
            if (a < b)
            {
                return a;
            }
            return b;
        }
        /// <summary>
        /// Builds one coin delta per seat for the taking of a discarded card. The seat that loses
        /// is the one before nguoiAnBai in turn order. The amount is the bet times the loser's
        /// discard count, with at least one bet, and is capped by both players' coins. Example: bet
        /// 100, loser with 2 discards and 150 coins, taker with 500 coins gives 200, then 150. The
        /// loser gets -150 and the taker +150.
        /// </summary>
        public List<long> TinhXuAnBai(int nguoiAnBai, Dictionary<int, List<int>> danhSachBaiBiLoai, int soNguoiChoi, List<ThongTinNguoiChoi> thongTinNguoiChoi, ThongSoVanBai thongSoVanBai)
        {
            List<long> chiSoSoXu = new List<long>();
            for (int i = 0; i < soNguoiChoi; i++)
            {
                chiSoSoXu.Add(0);
            }
            if (Enviroment.ThanhDebug)
            {
                Debug.Log("nguoiAnBai: " + nguoiAnBai);
            }
            //Xac dinh nguoi bi an
            int nguoiBiAn = -1;
            // Turn order wraps, so with four seats a taker at seat 0 takes from seat 3.
            nguoiBiAn = GetPrevTurn(nguoiAnBai, thongSoVanBai);
            if (Enviroment.ThanhDebug)
            {
                Debug.Log("nguoiBiAn: " + nguoiBiAn);
            }
            // danhSachBaiBiLoai must have an entry for the losing seat or the indexer throws.
            int soQuanBi = danhSachBaiBiLoai[nguoiBiAn].Count;
            int soQuanAn = 0;
            // With no discards yet, the charge is still one bet.
            if (soQuanBi == 0)
            {
                soQuanAn = 1;
            }
            else
            {
                soQuanAn = soQuanBi;
            }
            long xuTinhAn = 0;
            xuTinhAn = thongSoVanBai.SoTienCuoc * soQuanAn;
            // Capping by both balances keeps the two deltas equal and opposite, so the list sums
            // to zero.
            xuTinhAn = min(xuTinhAn, thongTinNguoiChoi[nguoiBiAn].SoXu);
            xuTinhAn = min(xuTinhAn, thongTinNguoiChoi[nguoiAnBai].SoXu);
            chiSoSoXu[nguoiBiAn] -= xuTinhAn;
            chiSoSoXu[nguoiAnBai] += xuTinhAn;
            return chiSoSoXu;
        }
        /// <summary>
        /// Adds up the cards in the player's groups, laid groups and sent cards, and returns true
        /// only when the total is exactly 10. A null danhSachPhomHa is allowed, but danhSachBaiGui
        /// must not be null.
        /// </summary>
        public bool checkUTron(Dictionary<int, List<int>> danhSachPhom, Dictionary<int, List<int>> danhSachPhomHa, List<int> danhSachBaiGui)
        {
            int tongSoQuan = 0;
            foreach (var phom in danhSachPhom)
            {
                tongSoQuan += phom.Value.Count;
            }
            if (danhSachPhomHa != null)
            {
                foreach (var phomHa in danhSachPhomHa)
                {
                    tongSoQuan += phomHa.Value.Count;
                }
            }
            tongSoQuan += danhSachBaiGui.Count;
            if (tongSoQuan == 10)
            {
                if (Enviroment.ThanhDebug)
                {
                    Debug.Log("U Tron");
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the hand has neither a pair or near-run nor a group of three. Both checks run
        /// on one copy, because the group pass sorts its input in place. Both passes also reset the
        /// shared exclusion lists.
        /// </summary>
        public bool checkUKhan(List<int> danhSachBai)
        {
            List<int> danhSachBai2 = new List<int>(danhSachBai);
            // DanhSachCa runs first on the unsorted copy; DanhSachPhomHa then reorders that same
            // copy.
            if (DanhSachCa(danhSachBai2).Count == 0 && DanhSachPhomHa(danhSachBai2).Count == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Cuts a run down to the cards that stay tied to laBai. It assumes the run is ascending,
        /// which CheckPhomDoc ensures for runs longer than three. A three-card run is returned
        /// unchanged. An empty list comes back empty, because IndexOf gives -1 and no case matches.
        /// </summary>
        private List<int> CatPhomDoc(int laBai, List<int> phom)
        {
            List<int> phomCat = new List<int>(phom);
            int soQuan = phom.Count;
            // The original list object is returned here, not the copy.
            if (soQuan == 3)
            {
                return phom;
            }
            // viTri is laBai's place in the ascending run and chooses which end to cut.
            int viTri = phom.IndexOf(laBai);
            // Five cards: laBai at position 0 or 1 keeps the first three, at 3 or 4 keeps the last
            // three, and in the middle keeps laBai alone. Example: [8, 12, 16, 20, 24] with laBai
            // 8 gives [8, 12, 16].
            if (soQuan == 5)
            {
                if (Enviroment.ThanhDebug)
                {
                    Debug.Log("Cat Phom 5");
                }
                switch (viTri)
                {
                    case 0:
                    case 1:
                        while (phomCat.Count != 3)
                        {
                            phomCat.RemoveAt(phomCat.Count - 1);
                        }
                        break;
                    case 3:
                    case 4:
                        while (phomCat.Count != 3)
                        {
                            phomCat.RemoveAt(0);
                        }
                        break;
                    // Position 2 and a missing laBai (-1) both fall here.
                    default:
                        phomCat.Clear();
                        phomCat.Add(laBai);
                        break;
                }
            }
            else
            {
                if (Enviroment.ThanhDebug)
                {
                    Debug.Log("Cat Phom 4");
                }
                // Any length other than 3 or 5 comes here. Position 0 drops the top card, 3 drops
                // the bottom card, and 1 or 2 drops both ends. Other positions leave the copy
                // whole.
                switch (viTri)
                {
                    case 0:
                        phomCat.RemoveAt(phomCat.Count - 1);
                        break;
                    case 1:
                    case 2:
                        phomCat.RemoveAt(0);
                        phomCat.RemoveAt(phomCat.Count - 1);
                        break;
                    case 3:
                        phomCat.RemoveAt(0);
                        break;
                }
            }
            return phomCat;
        }
        /// <summary>
        /// A three-card group is returned whole; any other size gives only laBai.
        /// </summary>
        private List<int> CatPhomNgang(int laBai, List<int> phom)
        {
            List<int> phomCat = new List<int> { laBai };
            if (phom.Count == 3)
            {
                return phom;
            }
            return phomCat;
        }
        /// <summary>
        /// Finds the best-scoring group or run through laBai that can coexist with a group for each
        /// taken card. The taken cards are given one at a time; for each it tries every candidate
        /// group found in the hand, removes those cards, and searches laBai's candidates in what
        /// remains. Ties keep the first candidate found. An empty list means laBai fits nowhere.
        /// </summary>
        public static List<int> checkPhom(int laBai, List<int> danhSachBaiHienTai, List<int> danhSachBaiDaAn)
        {
            List<List<int>> danhSachPhom2;
            List<int> ketQuaPhom = new List<int>();
            List<int> danhSachConLai = new List<int>();
            int diemLonNhat = int.MinValue;
            int diem = int.MinValue;
            // Three taken cards is treated as an already finished case: an error is logged and an
            // empty list returned.
            if (danhSachBaiDaAn.Count == 3)
            {
                Debug.LogError("Khong co kha nang, 3 quan an la thang roi!");
                return ketQuaPhom;
            }
            List<List<int>> danhSachPhomTimDuoc = new List<List<int>>();
            List<List<int>> danhSachPhom1;
            List<List<int>> phomDoc;
            List<List<int>> phomNgang;
            // No taken cards: laBai's runs and groups come straight from the current hand.
            if (danhSachBaiDaAn.Count == 0)
            {
                phomDoc = getPhomesDoc(laBai, danhSachBaiHienTai);
                if (phomDoc.Count > 0)
                {
                    danhSachPhomTimDuoc.AddRange(phomDoc);
                }
                phomNgang = getPhomesNgang(laBai, danhSachBaiHienTai);
                if (phomNgang.Count > 0)
                {
                    danhSachPhomTimDuoc.AddRange(phomNgang);
                }
                // Every candidate scores at least 3, so starting diemLonNhat at int.MinValue lets
                // the first candidate win before any comparison matters.
                if (danhSachPhomTimDuoc.Count > 0)
                {
                    foreach (var phom in danhSachPhomTimDuoc)
                    {
                        diem = TinhDiem(phom);
                        if (diemLonNhat < diem)
                        {
                            diemLonNhat = diem;
                            ketQuaPhom = phom;
                        }
                    }
                }
            }
            else if (danhSachBaiDaAn.Count == 1)
            {
                // One taken card: each of its candidate groups is reserved in turn before laBai is
                // searched. A taken card with no candidate is logged as an error and yields an
                // empty list.
                danhSachPhom1 = new List<List<int>>();
                phomDoc = getPhomesDoc(danhSachBaiDaAn[0], danhSachBaiHienTai);
                if (phomDoc.Count > 0)
                {
                    danhSachPhom1.AddRange(phomDoc);
                }
                phomNgang = getPhomesNgang(danhSachBaiDaAn[0], danhSachBaiHienTai);
                if (phomNgang.Count > 0)
                {
                    danhSachPhom1.AddRange(phomNgang);
                }
                if (danhSachPhom1.Count == 0)
                {
                    Debug.LogError("Wrong Here, danh sanh da an 1, nhung khong co phong nao ton tai!");
                    return ketQuaPhom;
                }
                foreach (var phomAn in danhSachPhom1)
                {
                    // A fresh copy per reservation, so one branch's removals do not leak into the
                    // next.
                    danhSachConLai = new List<int>(danhSachBaiHienTai);
                    foreach (int quanBai in phomAn)
                    {
                        danhSachConLai.Remove(quanBai);
                    }
                    phomDoc = getPhomesDoc(laBai, danhSachConLai);
                    if (phomDoc.Count > 0)
                    {
                        danhSachPhomTimDuoc.AddRange(phomDoc);
                    }
                    phomNgang = getPhomesNgang(laBai, danhSachConLai);
                    if (phomNgang.Count > 0)
                    {
                        danhSachPhomTimDuoc.AddRange(phomNgang);
                    }
                }
                if (danhSachPhomTimDuoc.Count > 0)
                {
                    foreach (var phom in danhSachPhomTimDuoc)
                    {
                        diem = TinhDiem(phom);
                        if (diemLonNhat < diem)
                        {
                            diemLonNhat = diem;
                            ketQuaPhom = phom;
                        }
                    }
                }
            }
            else if (danhSachBaiDaAn.Count == 2)
            {
                // Two taken cards: both must have candidates, and every pair of their candidates
                // is tried.
                danhSachPhom1 = new List<List<int>>();
                danhSachPhom2 = new List<List<int>>();
                phomDoc = getPhomesDoc(danhSachBaiDaAn[0], danhSachBaiHienTai);
                if (phomDoc.Count > 0)
                {
                    danhSachPhom1.AddRange(phomDoc);
                }
                phomNgang = getPhomesNgang(danhSachBaiDaAn[0], danhSachBaiHienTai);
                if (phomNgang.Count > 0)
                {
                    danhSachPhom1.AddRange(phomNgang);
                }
                phomDoc = getPhomesDoc(danhSachBaiDaAn[1], danhSachBaiHienTai);
                if (phomDoc.Count > 0)
                {
                    danhSachPhom2.AddRange(phomDoc);
                }
                phomNgang = getPhomesNgang(danhSachBaiDaAn[1], danhSachBaiHienTai);
                if (phomNgang.Count > 0)
                {
                    danhSachPhom2.AddRange(phomNgang);
                }
                if (danhSachPhom1.Count == 0 || danhSachPhom2.Count == 0)
                {
                    Debug.LogError("Wrong Here, danh sanh da an 1, nhung khong co phong nao ton tai!");
                    return ketQuaPhom;
                }
                for (int i = 0; i < danhSachPhom1.Count; i++)
                {
                    for (int j = 0; j < danhSachPhom2.Count; j++)
                    {
                        // Two reserved groups that share a card cannot both be laid, so only
                        // disjoint pairs go on to the search for laBai.
                        if (!danhSachPhom1[i].Any(x => danhSachPhom2[j].Contains(x)))
                        {
                            danhSachConLai = new List<int>(danhSachBaiHienTai);
                            foreach (int quanBai in danhSachPhom1[i])
                            {
                                danhSachConLai.Remove(quanBai);
                            }
                            foreach (int quanBai in danhSachPhom2[j])
                            {
                                danhSachConLai.Remove(quanBai);
                            }
                            phomDoc = getPhomesDoc(laBai, danhSachConLai);
                            if (phomDoc.Count > 0)
                            {
                                danhSachPhomTimDuoc.AddRange(phomDoc);
                            }
                            phomNgang = getPhomesNgang(laBai, danhSachConLai);
                            if (phomNgang.Count > 0)
                            {
                                danhSachPhomTimDuoc.AddRange(phomNgang);
                            }
                        }
                    }
                }
                if (danhSachPhomTimDuoc.Count > 0)
                {
                    foreach (var phom in danhSachPhomTimDuoc)
                    {
                        diem = TinhDiem(phom);
                        if (diemLonNhat < diem)
                        {
                            diemLonNhat = diem;
                            ketQuaPhom = phom;
                        }
                    }
                }
            }
            // ketQuaPhom refers to one of the candidate lists themselves, not a copy.
            return ketQuaPhom;
        }
        /// <summary>
        /// Lists every same-rank group through lb that can be made from ds: all subsets of two or
        /// more same-rank cards, each with lb appended last. lb should not itself be in ds, or it
        /// is counted among its own partners; getPhoms removes it first for that reason. Example:
        /// lb 20 with 21, 22 and 23 gives three-card groups such as [21, 22, 20] and one four-card
        /// group [21, 22, 23, 20].
        /// </summary>
        public static List<List<int>> getPhomesNgang(int lb, List<int> ds)
        {
            List<List<int>> phomes = new List<List<int>>();
            var soList = ds.Select(i => i / 4).ToList();
            int laBaiSo = lb / 4;
            // Positions in ds of cards whose rank equals lb's.
            List<int> viTriCungSo = Enumerable.Range(0, soList.Count).Where(i => soList[i] == laBaiSo).ToList();
            // At least two partners are needed for a group of three.
            if (viTriCungSo.Count >= 2)
            {
                List<int> cacQuanCungSo = new List<int>();
                foreach (int viTri in viTriCungSo)
                {
                    cacQuanCungSo.Add(ds[viTri]);
                }
                // Sizes from 2 up to every partner, so a group of four is listed beside its
                // three-card subsets.
                for (int soQuan = 2; soQuan <= viTriCungSo.Count; soQuan++)
                {
                    phomes.AddRange(Combinations(cacQuanCungSo, soQuan));
                }
                // Combinations returns new lists, so appending lb here does not alter ds.
                foreach (var phom in phomes)
                {
                    phom.Add(lb);
                }
            }
            return phomes;
        }
        /// <summary>
        /// Lists every same-suit run through lb from ds, of every length from 3 up to the longest
        /// chain. The chain is built outward from lb in steps of 4 and kept ascending, by appending
        /// on the way up and inserting at the front on the way down. A chain shorter than three
        /// gives an empty list.
        /// </summary>
        public static List<List<int>> getPhomesDoc(int lb, List<int> ds)
        {
            List<List<int>> phomes = new List<List<int>>();
            List<int> dayDoc = new List<int>();
            dayDoc.Add(lb);
            int buoc = 1;
            // Unlike CheckPhomDoc, no exclusion list is consulted here.
            while (ds.Contains(lb + 4 * buoc))
            {
                dayDoc.Add(lb + 4 * buoc);
                buoc++;
            }
            buoc = -1;
            while (ds.Contains(lb + 4 * buoc))
            {
                dayDoc.Insert(0, lb + 4 * buoc);
                buoc--;
            }
            if (dayDoc.Count < 3)
            {
                return phomes;
            }
            // lb's place in the ascending chain; every window listed must contain it.
            int viTri = dayDoc.IndexOf(lb);
            // Example with chain [4, 8, 12, 16] and lb 8 at index 1. Length 3 gives [8, 12, 16]
            // and then [4, 8, 12]. Length 4 first shifts its window left, to indexes 0 to 3, and
            // gives the whole chain. That is three runs in all.
            for (int doDai = 3; doDai <= dayDoc.Count; doDai++)
            {
                int batDau = viTri;
                int ketThuc = viTri + doDai - 1;
                // A window that would overrun the chain end is slid left until it fits.
                while (ketThuc >= dayDoc.Count)
                {
                    batDau--;
                    ketThuc--;
                }
                // A window longer than the chain could not start at 0 or later, so larger lengths
                // are skipped.
                if (batDau < 0)
                {
                    break;
                }
                // Slides the window left one step at a time while it still starts inside the chain
                // and still reaches lb.
                do
                {
                    phomes.Add(dayDoc.GetRange(batDau, doDai));
                    batDau--;
                    ketThuc--;
                } while (batDau >= 0 && ketThuc >= viTri);
            }
            return phomes;
        }
        /// <summary>
        /// Returns hand cards that cannot be discarded because removing them leaves a taken card
        /// with no possible group. Each hand card is tested by removing it from a copy and
        /// rechecking. Three or more taken cards logs an error and gives an empty list. No taken
        /// cards also gives an empty list.
        /// </summary>
        public static List<int> danhSachBaiKhoa(List<int> danhSachBaiDaAn, List<int> danhSachBaiHienTai)
        {
            List<int> ketQua = new List<int>();
            List<int> danhSachBaiTam = new List<int>();
            List<int> danhSachConLai = new List<int>();
            // Three taken cards is treated as a finished hand, as in checkPhom.
            if (danhSachBaiDaAn.Count >= 3)
            {
                Debug.LogError("Danh sach Bai An == 3 => player Win");
                return ketQua;
            }
            List<List<int>> phomTam;
            List<List<int>> danhSachPhom1;
            // One taken card: a card is locked when, without it, the taken card has neither a run
            // nor a group.
            if (danhSachBaiDaAn.Count == 1)
            {
                foreach (int quanBai in danhSachBaiHienTai)
                {
                    danhSachBaiTam = new List<int>(danhSachBaiHienTai);
                    danhSachBaiTam.Remove(quanBai);
                    // A same-rank group is searched only when no run is left.
                    danhSachPhom1 = getPhomesDoc(danhSachBaiDaAn[0], danhSachBaiTam);
                    if (danhSachPhom1.Count <= 0)
                    {
                        danhSachPhom1 = getPhomesNgang(danhSachBaiDaAn[0], danhSachBaiTam);
                        if (danhSachPhom1.Count <= 0)
                        {
                            ketQua.Add(quanBai);
                        }
                    }
                }
            }
            else if (danhSachBaiDaAn.Count == 2)
            {
                // Two taken cards: a card is locked when the first taken card loses every group,
                // or when none of its remaining groups leaves room for a group of the second.
                bool coPhom2 = true;
                foreach (int quanBai in danhSachBaiHienTai)
                {
                    danhSachPhom1 = new List<List<int>>();
                    danhSachBaiTam = new List<int>(danhSachBaiHienTai);
                    danhSachBaiTam.Remove(quanBai);
                    phomTam = getPhomesDoc(danhSachBaiDaAn[0], danhSachBaiTam);
                    if (phomTam.Count > 0)
                    {
                        danhSachPhom1.AddRange(phomTam);
                    }
                    phomTam = getPhomesNgang(danhSachBaiDaAn[0], danhSachBaiTam);
                    if (phomTam.Count > 0)
                    {
                        danhSachPhom1.AddRange(phomTam);
                    }
                    // No group at all for the first taken card locks the card at once.
                    if (danhSachPhom1.Count <= 0)
                    {
                        ketQua.Add(quanBai);
                    }
                    else
                    {
                        // Starts pessimistic and turns true as soon as one reservation for the
                        // first card leaves a run or group for the second.
                        coPhom2 = false;
                        foreach (var phom in danhSachPhom1)
                        {
                            // The first card's candidate is removed before the second card is
                            // searched, so the two never share cards.
                            danhSachConLai = new List<int>(danhSachBaiTam);
                            foreach (int laBai in phom)
                            {
                                danhSachConLai.Remove(laBai);
                            }
                            if (getPhomesDoc(danhSachBaiDaAn[1], danhSachConLai).Count > 0)
                            {
                                coPhom2 = true;
                                break;
                            }
                            if (getPhomesNgang(danhSachBaiDaAn[1], danhSachConLai).Count > 0)
                            {
                                coPhom2 = true;
                                break;
                            }
                        }
                        if (!coPhom2)
                        {
                            ketQua.Add(quanBai);
                        }
                    }
                }
            }
            return ketQua;
        }
        /// <summary>
        /// Instance form of the locked-card search built on CheckPhomDoc and CheckPhomNgang, so it
        /// honours the exclusion list. For each taken card it adds the run or group cards tied to
        /// it, cut down by CatPhomDoc or CatPhomNgang. When a taken card has both a run and a group
        /// and there are two or more taken cards, the method returns right after handling that
        /// card.
        /// </summary>
        public List<int> DanhSachBaiKhoa(List<int> danhSachBaiDaAn, List<int> danhSachBaiHienTai)
        {
            List<int> danhSachKhoa = new List<int>();
            danhSachKhoa.Clear();
            List<int> phomDoc = new List<int>();
            List<int> phomNgang = new List<int>();
            foreach (int quanBaiAn in danhSachBaiDaAn)
            {
                // Both lists are either empty or hold three or more cards, as their finders clear
                // shorter results.
                phomDoc = CheckPhomDoc(quanBaiAn, danhSachBaiHienTai);
                phomNgang = CheckPhomNgang(quanBaiAn, danhSachBaiHienTai);
                // Both kinds exist. If another taken card lies in the run, the group is cut; if
                // another lies in the group, the run is cut. When neither holds another taken
                // card, nothing is added before the return.
                if (phomDoc.Count >= 3 && phomNgang.Count >= 3)
                {
                    // Three or more taken cards: only the first three are compared, one branch for
                    // each of them.
                    if (danhSachBaiDaAn.Count > 2)
                    {
                        if (quanBaiAn == danhSachBaiDaAn[0])
                        {
                            if (phomDoc.Contains(danhSachBaiDaAn[1]) || phomDoc.Contains(danhSachBaiDaAn[2]))
                            {
                                danhSachKhoa.AddRange(CatPhomNgang(quanBaiAn, phomNgang));
                            }
                            else if (phomNgang.Contains(danhSachBaiDaAn[1]) || phomNgang.Contains(danhSachBaiDaAn[2]))
                            {
                                danhSachKhoa.AddRange(CatPhomDoc(quanBaiAn, phomDoc));
                            }
                            if (Enviroment.ThanhDebug)
                            {
                                Debug.Log("THDB 3_a");
                            }
                            return danhSachKhoa;
                        }
                        if (quanBaiAn == danhSachBaiDaAn[1])
                        {
                            if (phomDoc.Contains(danhSachBaiDaAn[0]) || phomDoc.Contains(danhSachBaiDaAn[2]))
                            {
                                danhSachKhoa.AddRange(CatPhomNgang(quanBaiAn, phomNgang));
                            }
                            else if (phomNgang.Contains(danhSachBaiDaAn[0]) || phomNgang.Contains(danhSachBaiDaAn[2]))
                            {
                                danhSachKhoa.AddRange(CatPhomDoc(quanBaiAn, phomDoc));
                            }
                            if (Enviroment.ThanhDebug)
                            {
                                Debug.Log("THDB 3_b");
                            }
                            return danhSachKhoa;
                        }
                        if (quanBaiAn == danhSachBaiDaAn[2])
                        {
                            if (phomDoc.Contains(danhSachBaiDaAn[0]) || phomDoc.Contains(danhSachBaiDaAn[1]))
                            {
                                danhSachKhoa.AddRange(CatPhomNgang(quanBaiAn, phomNgang));
                            }
                            else if (phomNgang.Contains(danhSachBaiDaAn[0]) || phomNgang.Contains(danhSachBaiDaAn[1]))
                            {
                                danhSachKhoa.AddRange(CatPhomDoc(quanBaiAn, phomDoc));
                            }
                            if (Enviroment.ThanhDebug)
                            {
                                Debug.Log("THDB 3_c");
                            }
                            return danhSachKhoa;
                        }
                    }
                    else if (danhSachBaiDaAn.Count > 1)
                    {
                        if (quanBaiAn == danhSachBaiDaAn[0])
                        {
                            if (phomDoc.Contains(danhSachBaiDaAn[1]))
                            {
                                danhSachKhoa.AddRange(CatPhomNgang(quanBaiAn, phomNgang));
                            }
                            else if (phomNgang.Contains(danhSachBaiDaAn[1]))
                            {
                                danhSachKhoa.AddRange(CatPhomDoc(quanBaiAn, phomDoc));
                            }
                            if (Enviroment.ThanhDebug)
                            {
                                Debug.Log("THDB");
                            }
                            return danhSachKhoa;
                        }
                        if (quanBaiAn == danhSachBaiDaAn[1])
                        {
                            if (phomDoc.Contains(danhSachBaiDaAn[0]))
                            {
                                danhSachKhoa.AddRange(CatPhomNgang(quanBaiAn, phomNgang));
                            }
                            else if (phomNgang.Contains(danhSachBaiDaAn[0]))
                            {
                                danhSachKhoa.AddRange(CatPhomDoc(quanBaiAn, phomDoc));
                            }
                            if (Enviroment.ThanhDebug)
                            {
                                Debug.Log("THDB 2");
                            }
                            return danhSachKhoa;
                        }
                    }
                    // Reached with one taken card, or when this card matched none of the indexed
                    // checks; only the taken card itself is added.
                    danhSachKhoa.Add(quanBaiAn);
                }
                else if (phomNgang.Count < 3)
                {
                    // Covers the run-only case and also the case with neither kind, where
                    // CatPhomDoc gets an empty run and adds nothing.
                    danhSachKhoa.AddRange(CatPhomDoc(quanBaiAn, phomDoc));
                }
                else
                {
                    // Group only: a three-card group is added whole, and a larger one adds just
                    // the taken card.
                    danhSachKhoa.AddRange(CatPhomNgang(quanBaiAn, phomNgang));
                }
            }
            return danhSachKhoa;
        }
        /// <summary>
        /// Coin deltas when nguoiChoiU finishes. Each other seat owes five bets, doubled when
        /// xepHangNguoiChoiU is 10. With nguoiDenBai set, that one seat pays the whole sum;
        /// otherwise each seat pays its own share. Example: four seats, bet 10, so each share is
        /// 50. With nguoiDenBai set, 150 is charged but capped by that seat's coins and by the
        /// winner's.
        /// </summary>
        public List<long> TinhXuVanBaiU(int nguoiChoiU, int xepHangNguoiChoiU, int nguoiDenBai,List<ThongTinNguoiChoi> thongTinNguoiChoi, ThongSoVanBai thongSoVanBai)
        {
            List<long> chiSoSoXu = new List<long>();
            for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
            {
                chiSoSoXu.Add(0);
            }
            long xuMoiNguoiTra = 0;
            long tongXuTra = 0;
            // Base share per paying seat; it is not yet capped by anyone's coins.
            long xuTinh = 5 * thongSoVanBai.SoTienCuoc;
            // The doubling applies to every share, whether one seat or all pay.
            if (xepHangNguoiChoiU == 10)  //Neu som nhat, gia tai
            {
                xuTinh *= 2;
            }
            //Neu lam tai luot, nguoi den luot se tra.
            // -1 neu k lam tai luot, != -1 lam tai luot.
            if (nguoiDenBai != -1)
            {
                // Sums one uncapped share for each seat other than the winner.
                for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
                {
                    if (i != nguoiChoiU)
                    {
                        xuMoiNguoiTra = xuTinh;
                        tongXuTra += xuMoiNguoiTra;
                    }
                }
                //Neu ko du xu, thi chi tra het.
                tongXuTra = min(tongXuTra, thongTinNguoiChoi[nguoiDenBai].SoXu);
                // The single payer's total is capped by both balances, so the two deltas cancel.
                tongXuTra = min(tongXuTra, thongTinNguoiChoi[nguoiChoiU].SoXu);
                chiSoSoXu[nguoiDenBai] -= tongXuTra;
            }
            else
            {
                // Each payer's share is capped separately by its own coins and the winner's coins.
                // With a winner holding 40 and three payers holding 100 each, every payer pays 40
                // and the winner gains 120.
                for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
                {
                    if (i != nguoiChoiU)
                    {
                        xuMoiNguoiTra = min(xuTinh, thongTinNguoiChoi[i].SoXu);
                        xuMoiNguoiTra = min(xuMoiNguoiTra, thongTinNguoiChoi[nguoiChoiU].SoXu);
                        chiSoSoXu[i] -= xuMoiNguoiTra;
                        tongXuTra += xuMoiNguoiTra;
                    }
                }
            }

            // The winner receives the sum of what was actually charged, so the list sums to zero.
            chiSoSoXu[nguoiChoiU] += tongXuTra;
            return chiSoSoXu;
        }
        /// <summary>
        /// Coin deltas for a round settled by ranking. The seat ranked 1 collects from every other
        /// seat (rank - 1) bets, each capped by the payer's coins and the top seat's coins.
        /// Example: ranks 1, 2, 3, 4 for seats 0 to 3 at bet 10 charge 10, 20 and 30, and seat 0
        /// gains 60. xepHang needs an entry for every seat index and one entry with rank 1; without
        /// that entry the seat stays -1 and the indexing below throws.
        /// </summary>
        public List<long> TinhXuVanBaiDiem(Dictionary<int, int> xepHang, List<ThongTinNguoiChoi> thongTinNguoiChoi, ThongSoVanBai thongSoVanBai)
        {
            List<long> chiSoSoXu = new List<long>();
            for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
            {
                chiSoSoXu.Add(0);
            }
            //Cong so xu vs Post-player
            int nguoiChoiCoDiemCaoNhat = -1;
            long tongXuTra = 0;
            long xuMoiNguoiTra = 0;
            // The first key with rank 1 in dictionary order is taken if more than one seat has it.
            foreach(var key in xepHang.Keys)
            {
                if(xepHang[key] == 1)
                {
                    nguoiChoiCoDiemCaoNhat = key;
                    break;
                }    
            }    
            //Truong hop di sau
            for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
            {
                // xepHang[i] must exist for every seat from 0 to SoNguoiChoi - 1, or the indexer
                // throws.
                if (xepHang[i] != 1)
                {
                    // Rank 2 pays one bet, rank 3 two, and so on.
                    xuMoiNguoiTra = (xepHang[i] - 1) * thongSoVanBai.SoTienCuoc;
                    xuMoiNguoiTra = min(thongTinNguoiChoi[i].SoXu, xuMoiNguoiTra);//Tra xu nho nhat neu ko cho tra am von.
                    xuMoiNguoiTra = min(thongTinNguoiChoi[nguoiChoiCoDiemCaoNhat].SoXu, xuMoiNguoiTra);//Tra xu nho nhat neu ko cho tra am von.
                    chiSoSoXu[i] -= xuMoiNguoiTra;
                    tongXuTra += xuMoiNguoiTra;
                }
            }
            // The collector's gain equals the sum of the capped charges.
            chiSoSoXu[nguoiChoiCoDiemCaoNhat] += tongXuTra;
            return chiSoSoXu;
        }
        /// <summary>
        /// Greedy grouping of a hand with no taken cards. The caller's list is sorted descending in
        /// place, so higher cards are claimed first. Each unused card is passed to CheckPhom. A
        /// result of three or more is stored ascending under the next key 0, 1, 2 and so on, and
        /// its cards are both marked used and added to the exclusion list, so later CheckPhom calls
        /// ignore them.
        /// </summary>
        private Dictionary<int, List<int>> kiemTraPhom(List<int> danhSachBai)
        {
            Dictionary<int, List<int>> danhSachPhomHa = new Dictionary<int, List<int>>();
            int soQuanBai = danhSachBai.Count;
            List<int> phom = new List<int>();
            int indexDanhSachPhomHa = 0;
            List<int> danhSachBaiDaDung = new List<int>();
            danhSachBaiDaDung.Clear();
            // Sort and Reverse change the caller's list, not a copy.
            danhSachBai.Sort();//Sap xep lai danh sach
            danhSachBai.Reverse();
            // Clearing first means exclusions from an earlier pass do not hide cards of this hand.
            _danhSachPhomDaKiemTra.Clear();
            for (int i = 0; i < soQuanBai; i++)
            {
                // Cards already placed in a group are not used to start another.
                if (!danhSachBaiDaDung.Contains(danhSachBai[i]))
                {
                    phom = CheckPhom(danhSachBai[i], danhSachBai);
                    // Keys stay consecutive from 0, so ContainsKey(2) elsewhere means at least
                    // three groups.
                    if (phom.Count >= 3)
                    {
                        phom.Sort();
                        danhSachPhomHa.Add(indexDanhSachPhomHa, phom);
                        indexDanhSachPhomHa++;
                        foreach (int item in phom)
                        {
                            danhSachBaiDaDung.Add(item);
                            _danhSachPhomDaKiemTra.Add(item);
                        }
                    }
                }
            }
            return danhSachPhomHa;
        }
        /// <summary>
        /// Greedy grouping that gives taken cards first pick. The list is sorted, and each taken
        /// card is moved to the end before the list is reversed, so taken cards lead, last-taken
        /// first, and the rest follow in descending order. With two taken cards, extra steps stop
        /// both taken cards from landing in one group. Like the other overload, it reorders the
        /// caller's list and refills the exclusion list.
        /// </summary>
        private Dictionary<int, List<int>> kiemTraPhom(List<int> danhSachBai, List<int> danhSachBaiDaAn)
        {
            Dictionary<int, List<int>> danhSachPhomHa = new Dictionary<int, List<int>>();

            int soQuanBai = danhSachBai.Count;
            int danhSachSoBaiDaAn = danhSachBaiDaAn.Count;
            List<int> phom = new List<int>();
            phom.Clear();
            int indexDanhSachPhomHa = 0;
            List<int> danhSachBaiDaDung = new List<int>();
            danhSachBaiDaDung.Clear();
            // Example: [3, 10, 20, 30] with taken [10, 30] becomes [3, 20, 30, 10], then [3, 20,
            // 10, 30], then [30, 10, 20, 3] after the reverse.
            danhSachBai.Sort();//Sap xep lai danh sach
            _danhSachPhomDaKiemTra.Clear();

            //Dua bai bo vao dau danh sach neu trung voi danh sach da bo tu dau!
            foreach (int daAn in danhSachBaiDaAn)
            {
                //Neu An nhieu lan thi no tu sap xep
                danhSachBai.Remove(daAn);
                // Remove then Add keeps the count unchanged when the taken card is in the list;
                // soQuanBai above was read before these moves.
                danhSachBai.Add(daAn);
            }
            // After the reverse, index 0 is the last taken card and index 1 the one before it.
            danhSachBai.Reverse();

            for (int i = 0; i < soQuanBai; i++)
            {
                int laBaiDangXet = danhSachBai[i];
                if (!danhSachBaiDaDung.Contains(laBaiDangXet))
                {
                    if (danhSachSoBaiDaAn == 2) //Truong hop danh sach 2 phan tu duoc bo tu dau;
                    {
                        phom.Clear();
                        // First pass for the taken card at index 0 or 1; the branches below may
                        // replace this result.
                        phom = CheckPhom(danhSachBai[i], danhSachBai);
                        if (i == 0)
                        {
                            // The first taken card's group also holds the second taken card, so a
                            // card is removed from a copy to split them before checking again.
                            if (phom.Contains(danhSachBai[1]))
                            {
                                List<int> newDanhsach = new List<int>(danhSachBai);
                                //Khi bo quan bai an ra, chua tinh quan bai an la phom! =>Phom phai l 5 Hoac 6.
                                if (phom.Count >= 6)
                                {
                                    // For a long run, a middle card is removed so that two runs
                                    // remain. Example: run [4, 8, 12, 16, 20, 24] with the card
                                    // under test 16 at index 3 and the other taken card 4. Since
                                    // 16 > 4 the index moves to 2, and 12 is removed, leaving 16,
                                    // 20, 24 for this card.
                                    int viTriGiua = phom.Count / 2;
                                    if(phom[viTriGiua] == laBaiDangXet)
                                    {
                                        if(laBaiDangXet > danhSachBai[1])
                                        {
                                            viTriGiua--;
                                        }    
                                        else
                                        {
                                            viTriGiua++;   
                                        }
                                    }    
                                    newDanhsach.Remove(phom[viTriGiua]);
                                }
                                else
                                {
                                    // Shorter result: if the first card has both a run and a
                                    // group, the two taken cards swap places in the list and the
                                    // other one is grouped first.
                                    int soQuanPhomDoc  = CheckPhomDoc2(laBaiDangXet, danhSachBai).Count;
                                    int soQuanPhomNgang = CheckPhomNgang2(laBaiDangXet, danhSachBai).Count;
                                    if (soQuanPhomDoc > 0 && soQuanPhomNgang > 0)
                                    {
                                        // This swap changes the list that the outer loop reads, so
                                        // index 1 now holds the card that was first.
                                        danhSachBai[0] = danhSachBai[1];
                                        danhSachBai[1] = laBaiDangXet;
                                        laBaiDangXet = danhSachBai[0];
                                        newDanhsach.Clear();
                                        newDanhsach = new List<int>(danhSachBai);
                                    }
                                    // Removing index 1 from the copy keeps the other taken card
                                    // out of this card's group.
                                    newDanhsach.RemoveAt(1);

                                }
                                phom.Clear();


                                // The recheck runs against the reduced copy, while the exclusion
                                // list is still as it was.
                                phom = CheckPhom(laBaiDangXet, newDanhsach);
                            }
                            else
                            {
                                // The groups do not overlap yet, but they may compete for the same
                                // cards. Cards the second taken card's group shares with this one
                                // are withheld, and this card is grouped again.
                                List<int> phomQuanAnThuHai = CheckPhom(danhSachBai[1], danhSachBai);
                                List<int> danhSachConLai = new  List<int>(danhSachBai);
                                foreach (int quanBai in phomQuanAnThuHai)
                                {
                                    if (phom.Contains(quanBai))
                                    {
                                        danhSachConLai.Remove(quanBai);
                                    }
                                }
                                phom.Clear();
                                phom = CheckPhom(laBaiDangXet, danhSachConLai);
                            }
                        }
                        else if (i == 1 && phom.Contains(danhSachBai[0]))
                        {
                            // Second taken card whose group still holds the first one, which was
                            // not placed: the same splitting rule, with the other taken card at
                            // index 0.
                            List<int> newDanhsach = new List<int>(danhSachBai);
                            if (phom.Count >= 6)
                            {
                                int viTriGiua = phom.Count / 2;
                                if (phom[viTriGiua] == laBaiDangXet)
                                {
                                    if (laBaiDangXet > danhSachBai[0])
                                    {
                                        viTriGiua--;
                                    }
                                    else
                                    {
                                        viTriGiua++;
                                    }
                                }
                                newDanhsach.Remove(phom[viTriGiua]);
                            }
                            else
                            {
                                // Removing index 0 keeps the first taken card out of this group.
                                newDanhsach.RemoveAt(0);
                            }
                            phom.Clear();
                            phom = CheckPhom(laBaiDangXet, newDanhsach);
                        }
                    }
                    else
                    {
                        // With no taken cards, or a count other than two, grouping is plain greedy
                        // over the reordered list.
                        phom = CheckPhom(laBaiDangXet, danhSachBai);
                    }
                    if (phom.Count >= 3)
                    {
                        phom.Sort();
                        // A fresh list is stored, so later Clear calls on phom cannot empty a
                        // saved group.
                        danhSachPhomHa[indexDanhSachPhomHa] = new List<int>();
                        danhSachPhomHa[indexDanhSachPhomHa].AddRange(phom);
                        indexDanhSachPhomHa++;
                        foreach (int item in phom)
                        {
                            danhSachBaiDaDung.Add(item);
                            _danhSachPhomDaKiemTra.Add(item);
                        }
                    }
                }
            }
            return danhSachPhomHa;
        }
        /// <summary>
        /// True when the hand is empty or three cards have been taken. Otherwise the hand is
        /// grouped on a copy with taken cards first, and the result is true when three or more
        /// groups form, or when new groups plus already laid groups make exactly three.
        /// danhSachPhomHa may be null.
        /// </summary>
        public bool KiemTraU(List<int> danhSachBai, Dictionary<int, List<int>> danhSachPhomHa ,List<int> danhSachBaiDaAn)
        {
            if (danhSachBai.Count == 0)
            {
                return true;
            }
            if(danhSachBaiDaAn.Count == 3)
            {
                return true;
            } 
            Dictionary<int, List<int>> danhSachPhomHa2 = new Dictionary<int, List<int>>();
            List<int> danhSachBai2 = new List<int>(danhSachBai);
            danhSachPhomHa2.Clear();
            // Working on the copy keeps the caller's hand order unchanged.
            danhSachPhomHa2 = kiemTraPhom(danhSachBai2, danhSachBaiDaAn);
            // Keys start at 0 with no gaps, so key 0 means at least one group and key 2 at least
            // three.
            if (danhSachPhomHa2.ContainsKey(0))
            {
                if (danhSachPhomHa2.ContainsKey(2))
                {
                    return true;
                }
                else
                {
                    if (danhSachPhomHa != null && danhSachPhomHa2.Count + danhSachPhomHa.Count == 3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True only for an empty hand; sending cards away is what empties it.
        /// </summary>
        public static bool KiemTraUGui(List<int> danhSachBai)
        {
            if (danhSachBai.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// True when greedy grouping finds three or more groups. The caller's list is sorted
        /// descending in place by kiemTraPhom.
        /// </summary>
        public bool KiemTraU(List<int> danhSachBai)
        {
            if (kiemTraPhom(danhSachBai).ContainsKey(2))
            {
                Debug.Log("U");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Static finish check based on the best-combination search. Empty hand or three taken
        /// cards is true. One taken card combines hand and taken card and succeeds with three
        /// groups or with every card used. With no taken list, or an empty one, three groups from
        /// getPhoms decide. Other counts use danhSachPhomHa, which reserves a group for each taken
        /// card.
        /// </summary>
        public static bool kiemTraU(List<int> dsBai,List<int> dsBaiAn = null)
        {
            if (dsBai.Count == 0)
            {
                return true;
            }
            // A null taken list skips these shortcuts and is handled below.
            if (dsBaiAn != null)
            {
                if (dsBaiAn.Count == 3)
                {
                    return true;
                }
                // A single taken card is merged back into the hand, so getPhoms can place it in
                // any group.
                if (dsBaiAn.Count == 1)
                {
                    List<int> dsBaiVaBaiAn = new List<int>(dsBai);
                    dsBaiVaBaiAn.AddRange(dsBaiAn);
                    // getPhoms returns at most three groups, with the highest total points.
                    List<List<int>> phoms = getPhoms(dsBaiVaBaiAn);
                    if(phoms.Count > 0)
                    {
                        if (phoms.Count == 3)
                        {
                            return true;
                        }
                        else
                        {
                            // Removing every grouped card shows whether any card is left over.
                            foreach (var phom in phoms)
                            {
                                foreach (var a in phom)
                                {
                                    dsBaiVaBaiAn.Remove(a);
                                }
                            }
                            if (dsBaiVaBaiAn.Count == 0)
                            {
                                return true;
                            }
                        }    
                    }
                }
            }
            List<int> tmp = new List<int>(dsBai);

            // Tests for null or an empty list return here, so only one or two and more taken cards
            // reach the code below.
            if (dsBaiAn == null)
            {
                if (getPhoms(tmp).Count == 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (dsBaiAn != null && dsBaiAn.Count == 0)
                {
                    if (getPhoms(tmp).Count == 3)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // danhSachPhomHa may return null; the ?. turns that into a failed comparison instead
            // of an exception.
            List<int> daAn = new List<int>(dsBaiAn);
            if (danhSachPhomHa(tmp, daAn)?.Count == 3)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Wrapper over the taken-cards grouping pass; the caller's list is reordered and the
        /// exclusion list refilled.
        /// </summary>
        public Dictionary<int, List<int>> DanhSachPhomHa(List<int> danhSachBai, List<int> danhSachBaiDaAn)
        {
            return kiemTraPhom(danhSachBai, danhSachBaiDaAn);
        }

        /// <summary>
        /// Static best grouping that reserves a group for each taken card. Candidates for each
        /// taken card come from getPhomesDoc and getPhomesNgang on the hand. Combinations must not
        /// share cards, and the highest total TinhDiem wins. Keys are consecutive from 0. Null is
        /// returned when a taken card has no candidate or two taken cards cannot both be placed. An
        /// empty dictionary comes back when three cannot all be placed.
        /// </summary>
        public static Dictionary<int, List<int>> danhSachPhomHa(List<int> danhSachBai, List<int> danhSachBaiDaAn)
        {
            Dictionary<int, List<int>> finalResult = new Dictionary<int, List<int>>();
            Dictionary<int, List<int>> tempResult = new Dictionary<int, List<int>>();
            List<Dictionary<int, List<int>>> listResult = new List<Dictionary<int, List<int>>>();
            List<List<int>> danhSachPhom1 = new List<List<int>>();
            List<List<int>> phomTam;
            List<List<int>> danhSachPhom3 = new List<List<int>>();
            List<List<int>> danhSachPhom2 = new List<List<int>>();
            List<List<int>> tempList;
            List<int> tmpDanhSach;

            // No taken cards: the best combination from getPhoms is numbered in its list order.
            if (danhSachBaiDaAn.Count == 0)
            {
                tmpDanhSach = new List<int>(danhSachBai);
                tempList = getPhoms(tmpDanhSach);
                if (tempList.Count > 0)
                {
                    foreach (var item in tempList)
                    {
                        finalResult.Add(finalResult.Count, item);
                    }
                }
                return finalResult;
            }
            // The first taken card must have at least one run or group in the hand, or the result
            // is null.
            if (danhSachBaiDaAn.Count >= 1)
            {
                phomTam = getPhomesDoc(danhSachBaiDaAn[0], danhSachBai);
                if (phomTam.Count > 0)
                {
                    danhSachPhom1.AddRange(phomTam);
                }
                phomTam = getPhomesNgang(danhSachBaiDaAn[0], danhSachBai);
                if (phomTam.Count > 0)
                {
                    danhSachPhom1.AddRange(phomTam);
                }
                if (danhSachPhom1.Count == 0)
                {
                    Debug.LogError("Co bai an nhung khong co phom tuong ung!");
                    return null;
                }

            }

            // Two or more taken cards: the second must also have candidates, and the pair is built
            // from them.
            if (danhSachBaiDaAn.Count >= 2)
            {
                phomTam = getPhomesDoc(danhSachBaiDaAn[1], danhSachBai);
                if (phomTam.Count > 0)
                {
                    danhSachPhom2.AddRange(phomTam);
                }
                phomTam = getPhomesNgang(danhSachBaiDaAn[1], danhSachBai);
                if (phomTam.Count > 0)
                {
                    danhSachPhom2.AddRange(phomTam);
                }
                if (danhSachPhom2.Count == 0)
                {
                    Debug.LogError("Co bai an nhung khong co phom tuong ung!");
                    return null;
                }
                for(int i = 0; i < danhSachPhom1.Count; i++ )
                {
                    // Every disjoint pair becomes its own candidate dictionary, with the first
                    // taken card's group at key 0 and the second's at key 1.
                    for(int j = 0; j < danhSachPhom2.Count; j++)
                    {
                        //Dong condition sau dung de ap dung rule tu dai ap ngan!
                        if (!danhSachPhom1[i].Any(x => danhSachPhom2[j].Contains(x)))
                        {
                            //TH2: Lay tat ca cac cap bai an roi kiem tra U`!
                            listResult.Add(new Dictionary<int, List<int>>());
                            listResult[listResult.Count - 1].Add(listResult[listResult.Count - 1].Count, danhSachPhom1[i]);
                            listResult[listResult.Count - 1].Add(listResult[listResult.Count - 1].Count, danhSachPhom2[j]);
                        }    
                    }    
                }
                if(listResult.Count == 0)
                {
                    Debug.LogError("Khong co Phom Phu Hop!");
                    return null;
                }    
                // Exactly three taken cards: a third group must avoid both groups of a pair, and
                // the best total among triples is returned.
                if(danhSachBaiDaAn.Count == 3)
                {
                    phomTam = getPhomesDoc(danhSachBaiDaAn[2], danhSachBai);
                    if (phomTam.Count > 0)
                    {
                        danhSachPhom3.AddRange(phomTam);
                    }
                    phomTam = getPhomesNgang(danhSachBaiDaAn[2], danhSachBai);
                    if (phomTam.Count > 0)
                    {
                        danhSachPhom3.AddRange(phomTam);
                    }
                    List<Dictionary<int, List<int>>> listResult2 = new List<Dictionary<int, List<int>>>();
                    for (int i = 0; i < danhSachPhom3.Count; i++)
                    {
                        // The lambda body covers both Contains calls, so the third group must miss
                        // every card of both pair groups.
                        for (int j = 0; j < listResult.Count; j++)
                        {
                            //Dong condition sau dung de ap dung rule tu dai ap ngan!
                            if (!danhSachPhom3[i].Any(x => listResult[j][0].Contains(x)
                            || listResult[j][1].Contains(x)))
                            {
                                //TH2: Lay tat ca cac cap bai an roi kiem tra U`!
                                listResult2.Add(new Dictionary<int, List<int>>());
                                listResult2[listResult2.Count - 1].Add(0, listResult[j][0]);
                                listResult2[listResult2.Count - 1].Add(1, listResult[j][1]);
                                listResult2[listResult2.Count - 1].Add(2, danhSachPhom3[i]);
                            }
                        }
                    }
                    if (listResult2.Count == 0)
                    {
                        Debug.LogError("Khong co Phom Phu Hop!");
                        return finalResult;
                    }
                    // Starting at int.MinValue ensures the first triple is chosen before
                    // comparisons begin.
                    int soDiem3 = int.MinValue;
                    int soDiemLonNhat3 = int.MinValue;
                    foreach(var item in listResult2)
                    {
                        soDiem3 = 0;
                        foreach(var item1 in item)
                        {
                            soDiem3 += TinhDiem(item1.Value);
                        }    
                        if(soDiem3 > soDiemLonNhat3)
                        {
                            soDiemLonNhat3 = soDiem3;
                            finalResult = item;
                        }    
                    }    
                    return finalResult;
                }
                else
                {
                    // Two taken cards, or any count above three: each pair may gain one more group
                    // from the cards left.
                    int soDiem = 0;
                    int soDiemLonNhat = int.MinValue;
                    {
                        List<Dictionary<int, List<int>>> listResult2 = new List<Dictionary<int, List<int>>>();
                        foreach (var item in listResult)
                        {
                            listResult2.Add(new Dictionary<int, List<int>>(item));
                            tmpDanhSach = new List<int>(danhSachBai);
                            foreach (var bai in item.Values)
                            {
                                foreach (int lb in bai)
                                {
                                    tmpDanhSach.Remove(lb);
                                }
                            }
                            // Only the first group that getPhoms returns for the remaining cards
                            // is added.
                            tempList = getPhoms(tmpDanhSach);
                            if (tempList.Count > 0)
                            {
                                listResult2[listResult2.Count - 1].Add(listResult2[listResult2.Count - 1].Count, tempList[0]);
                                Debug.LogWarning(" U` An 2, own 1");
                            }
                        }
                        // The pair or triple with the highest total is kept; ties keep the earlier
                        // one.
                        foreach(var item in listResult2)
                        {
                            soDiem = 0;
                            foreach(var item1 in item)
                            {
                                soDiem += TinhDiem(item1.Value);
                            }    
                            if(soDiem > soDiemLonNhat)
                            {
                                finalResult = item;
                                soDiemLonNhat = soDiem;
                            }    
                        }    

                    }
                }
            }
            else
            {
                // One taken card: each of its candidates is reserved, and getPhoms then adds up to
                // three more groups from the rest.
                int soDiem = 0;
                int soDiemLonNhat = Int32.MinValue;
                foreach (var item in danhSachPhom1)
                {
                    soDiem = 0;
                    tmpDanhSach = new List<int>(danhSachBai);
                    tempResult = new Dictionary<int, List<int>>();
                    tempResult.Add(0, item);
                    foreach (int lb in item)
                    {
                        tmpDanhSach.Remove(lb);
                    }
                    // The extra groups may bring the total above three groups; every one is kept
                    // and scored.
                    tempList = getPhoms(tmpDanhSach);
                    if (tempList.Count > 0)
                    {
                        foreach (var lstTemp in tempList)
                        {
                            tempResult.Add(tempResult.Count, lstTemp);
                        }
                    }    
                    foreach(var phom in tempResult)
                    {
                        soDiem += TinhDiem(phom.Value);
                    }    
                    if (soDiem > soDiemLonNhat)
                    {
                        soDiemLonNhat = soDiem;
                        finalResult = tempResult;
                    }
                }
            }
            return finalResult;
        }

        /// <summary>
        /// Finds the highest-scoring set of one to three groups from a hand that share no cards.
        /// All runs and groups through every card are listed, then each single group, each disjoint
        /// pair and each disjoint triple is scored. An empty list is returned when no group exists.
        /// Example: if the hand forms [0, 4, 8] and [40, 41, 42], the pair scores 6 + 33 = 39 and
        /// beats either alone.
        /// </summary>
        public static List<List<int>> getPhoms(List<int> dsBai)
        {
            List<List<int>> finalResult = new List<List<int>>();
            List<List<List<int>>> listResult = new List<List<List<int>>>();
            List<List<int>> tatCaPhom = new List<List<int>>();
            List<List<int>> tempList;
            List<List<int>> tempList2;
            List<int> tmpDanhSach;
            foreach (int lb in dsBai)
            {
                // The card is removed first so getPhomesNgang does not count it as its own
                // partner.
                tmpDanhSach = new List<int>(dsBai);
                tmpDanhSach.Remove(lb);
                tempList = getPhomesDoc(lb, tmpDanhSach);
                if (tempList.Count > 0)
                {
                    tatCaPhom.AddRange(tempList);
                }
                tempList = getPhomesNgang(lb, tmpDanhSach);
                if (tempList.Count > 0)
                {
                    tatCaPhom.AddRange(tempList);
                }
            }
            // No candidates means there is nothing to combine.
            if (tatCaPhom.Count == 0)
            {
                return tatCaPhom;
            }
            // The same group is listed once for each member card, so identical combinations
            // repeat; only the scores matter, so this does not change the result.
            for (int i = 0; i < tatCaPhom.Count; i++)
            {
                // tempList is every candidate except the i-th, so j and k below never pick the
                // same entry as i.
                tempList = new List<List<int>>(tatCaPhom);
                tempList.RemoveAt(i);
                // Disjoint pairs are recorded after any triples built from them; single groups are
                // recorded last, after the loop.
                for (int j = 0; j < tempList.Count; j++)
                {
                    //Dong condition sau dung de ap dung rule tu dai ap ngan!
                    if (!tatCaPhom[i].Any(x => tempList[j].Contains(x)))
                    {
                        //TH2: Lay tat ca cac cap bai an roi kiem tra U`!
                        tempList2 = new List<List<int>>(tempList);
                        // tempList2 also drops the j-th entry, so the third group differs from
                        // both others.
                        tempList2.RemoveAt(j);
                        for (int k = 0; k < tempList2.Count; k++)
                        {
                            if (!tatCaPhom[i].Any(x => tempList2[k].Contains(x)) && !tempList[j].Any(x => tempList2[k].Contains(x)))
                            {
                                listResult.Add(new List<List<int>>());
                                listResult[listResult.Count - 1].Add(tatCaPhom[i]);

                                listResult[listResult.Count - 1].Add(tempList[j]);
                                listResult[listResult.Count - 1].Add(tempList2[k]);
                            }
                        }
                        listResult.Add(new List<List<int>>());
                        listResult[listResult.Count - 1].Add(tatCaPhom[i]);

                        listResult[listResult.Count - 1].Add(tempList[j]);
                    }
                }
                listResult.Add(new List<List<int>>());
                listResult[listResult.Count - 1].Add(tatCaPhom[i]);
            }
            // Every group scores at least 3, so a start of 0 lets the first combination win. A
            // later combination must score strictly higher to replace it.
            int soDiem = 0;
            int diemLonNhat = 0;
            foreach (var toHopPhom in listResult)
            {
                soDiem = 0;
                foreach (var item in toHopPhom)
                {
                    soDiem += TinhDiem(item);
                }
                if (soDiem > diemLonNhat)
                {
                    diemLonNhat = soDiem;
                    finalResult = toHopPhom;
                }
            }
            return finalResult;
        }
        /// <summary>
        /// Wrapper over the plain greedy pass; the caller's list is sorted descending in place.
        /// </summary>
        public Dictionary<int, List<int>> DanhSachPhomHa(List<int> danhSachBai)
        {
            return kiemTraPhom(danhSachBai);
        }
        /// <summary>
        /// False if any taken card is missing from the cards chosen to lay down; an empty taken
        /// list gives true.
        /// </summary>
        public bool KiemTraPhomChuaBaiDaAn(List<int> dsQuanBaiHa, List<int> dsBaiDaAn)
        {
            foreach (int item in dsBaiDaAn)
            {
                if (!dsQuanBaiHa.Contains(item))
                {
                    if (Enviroment.ThanhDebug)
                    {
                        Debug.Log("Chua chon quan bai da an");
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Accepts a lay-down only when it includes every taken card and matches exactly the cards
        /// covered by the groups the grouping pass finds. Cards left over on either side make it
        /// false. dsQuanBaiHa is reordered by the pass and then sorted in place.
        /// </summary>
        public bool KiemTraHaBai(List<int> dsQuanBaiHa, List<int> dsBaiDaAn)
        {
            if (!KiemTraPhomChuaBaiDaAn(dsQuanBaiHa, dsBaiDaAn))
            {
                return false;
            }


            // A new dictionary is built over the pass result, but the group lists inside are the
            // same objects.
            Dictionary<int, List<int>> danhSachPhomHa = new Dictionary<int, List<int>>(DanhSachPhomHa(dsQuanBaiHa, dsBaiDaAn));

            List<int> phomDungDuoc = new List<int>();
            foreach (List<int> item in danhSachPhomHa.Values)
            {
                phomDungDuoc.AddRange(item);
            }
            dsQuanBaiHa.Sort();
            phomDungDuoc.Sort();
            if (Enviroment.ThanhDebug)
            {
                foreach (var item in phomDungDuoc)
                {
                    Debug.Log(item);
                }
                foreach (var item in dsQuanBaiHa)
                {
                    Debug.Log(item);
                }
            }
            // Except compares distinct values, so a duplicate card on one side is not counted as a
            // difference.
            List<int> a = dsQuanBaiHa.Except(phomDungDuoc).ToList();
            List<int> b = phomDungDuoc.Except(dsQuanBaiHa).ToList();
            if (a.Any() || b.Any())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True when every card to send appears among the cards offered for any player's melds. An
        /// empty send list gives true. Each entry of the array must be a dictionary, since its
        /// Values are read.
        /// </summary>
        public bool KiemTraGuiBai(List<int> dsQuanBaiGui, Dictionary<int ,List<int>>[] danhSachBaiGui)
        {
            List<int> allCardEnabledSend = new List<int>();
            // The offered cards of every seat and meld are merged into one list, so meld
            // boundaries do not matter here.
            foreach (var item in danhSachBaiGui)
            {
                foreach (var item2 in item.Values)
                {
                    allCardEnabledSend.AddRange(item2);
                    if(Enviroment.ThanhDebug == true)
                    {
                        foreach(var a in item2)
                        {
                            Debug.Log("[Kiem tra Gui Bai] quan " + AILab.Card.GetName(a));
                        }    
                    }    
                }
            }
            foreach (int item in dsQuanBaiGui)
            {
                if(allCardEnabledSend.Contains(item) == false)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// True as soon as DanhSachBaiGui offers any card for any seat.
        /// </summary>
        public bool CheckGuiBai(int currentTurn, List<int> danhSachBai, Dictionary<int, List<int>>[] danhSachPhom, List<int> thuTuHa, ThongSoVanBai thongSoVanBai)
        {
            var baigui = DanhSachBaiGui(currentTurn, danhSachBai, danhSachPhom, thuTuHa, thongSoVanBai);
            for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
            {
                Dictionary<int, List<int>> dict = baigui[i];
                foreach (var key in dict.Keys)
                {
                    // The first card in any offer list ends the search; the loop itself is only an
                    // emptiness test.
                    foreach (var quanBai in dict[key])
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// For every other player who has laid melds, lists the hand cards that can be added to
        /// each meld, keyed like that player's melds. A card counts when CheckPhom with the card
        /// and that meld gives three or more cards. Because CheckPhom honours the exclusion list,
        /// meld cards still listed from the last grouping pass are ignored. Example: meld [12, 16,
        /// 20] and hand card 24 gives the run [12, 16, 20, 24], so 24 is offered.
        /// </summary>
        public Dictionary<int, List<int>>[] DanhSachBaiGui(int currentTurn, List<int> danhSachBai, Dictionary<int, List<int>>[] danhSachPhom, List<int> thuTuHa, ThongSoVanBai thongSoVanBai)
        {
            // The array always has four slots; only the first SoNguoiChoi are filled below.
            Dictionary<int, List<int>>[] danhSachGui = new Dictionary<int, List<int>>[4];
            if (Enviroment.ThanhDebug)
            {
                // Reads the last entry of thuTuHa, so with debug logging on the list must not be
                // empty.
                Debug.Log("THU TU HA BAI " + thuTuHa.Count + " " + (thuTuHa[thuTuHa.Count - 1]));

            }
            Dictionary<int, List<int>>[] tmpPhoms = new Dictionary<int, List<int>>[thongSoVanBai.SoNguoiChoi];
            Dictionary<int, List<int>>[] newPhoms = new Dictionary<int, List<int>>[thongSoVanBai.SoNguoiChoi];
            // CopyTo copies the dictionary references, so tmpPhoms reads the same meld
            // dictionaries as danhSachPhom.
            danhSachPhom.CopyTo(tmpPhoms, 0);
            for (int i = 0; i < thongSoVanBai.SoNguoiChoi; i++)
            {
                danhSachGui[i] = new Dictionary<int, List<int>>();
            }
            List<int> result = new List<int>();
            List<int> quanBaiDaGui = new List<int>();
            result.Clear();
            quanBaiDaGui.Clear();
            // Players are visited in lay-down order, so a card that fits more than one meld goes
            // to the earliest player.
            foreach (int player in thuTuHa)
            {
                if (player != currentTurn)
                {
                    // A player who has laid nothing is skipped in both passes.
                    if (danhSachPhom[player] == null)
                    {
                        continue;
                    }
                    foreach (var item in tmpPhoms[player].Keys)
                    {
                        foreach (var item2 in danhSachBai)
                        {
                            if (CheckPhom(item2, tmpPhoms[player][item]).Count > 2)
                            {
                                // quanBaiDaGui ensures each hand card is offered to only one meld
                                // across all players.
                                if (!quanBaiDaGui.Contains(item2))
                                {
                                    result.Add(item2);
                                    quanBaiDaGui.Add(item2);
                                }
                            }
                        }
                        // Each meld key gets a list even when nothing fits, so the second pass can
                        // append to every key.
                        danhSachGui[player][item] = new List<int>();
                        danhSachGui[player][item].Clear();
                        danhSachGui[player][item].AddRange(result);
                        result.Clear();
                    }
                }
            }

            // Second pass: each meld is extended with its first-pass cards, so a card that fits
            // only after another is added is found too. Example: a run ending at 20 with hand
            // cards 24 and 28 gets 24 first, and 28 in this pass.
            foreach (int player in thuTuHa)
            {
                if (player != currentTurn)
                {
                    if (danhSachPhom[player] == null)
                    {
                        continue;
                    }
                    // newPhoms holds copies, so the extension does not change the players' real
                    // melds.
                    newPhoms[player] = new Dictionary<int, List<int>>();
                    newPhoms[player].Clear();
                    foreach (var key in danhSachPhom[player].Keys)
                    {
                        List<int> tempList = new List<int>(danhSachPhom[player][key]);
                        newPhoms[player].Add(key, tempList);
                    }
                    foreach (var key in danhSachGui[player].Keys)
                    {
                        List<int> tempList = new List<int>(danhSachGui[player][key]);
                        // Keys match because danhSachGui[player] was filled from the same meld
                        // keys in the first pass.
                        newPhoms[player][key].AddRange(tempList);
                    }
                    foreach (var item in newPhoms[player].Keys)
                    {
                        foreach (var item2 in danhSachBai)
                        {
                            if (CheckPhom(item2, newPhoms[player][item]).Count > 2)
                            {
                                if (!quanBaiDaGui.Contains(item2))
                                {
                                    result.Add(item2);
                                    quanBaiDaGui.Add(item2);
                                }
                            }
                        }
                        // Second-pass cards follow first-pass ones in the same list.
                        danhSachGui[player][item].AddRange(result);
                        result.Clear();
                    }
                }
            }
            return danhSachGui;
        }

        /// <summary>
        /// Same-rank pair or larger around laBai, skipping cards already used by the current
        /// kiemTraCa pass. Fewer than two cards gives an empty list.
        /// </summary>
        private List<int> CheckCaNgang(int laBai, List<int> danhSachBai)
        {
            List<int> kqCaNgang = new List<int>();
            kqCaNgang.Clear();

            kqCaNgang.Add(laBai);
            int laBaiSo = laBai / 4;
            foreach (int quanBai in danhSachBai)
            {
                // The inequality test stops laBai being counted twice when it is in the hand.
                if (quanBai != laBai && (quanBai / 4 == laBaiSo) && (!_danhSachCaDaKiemTra.Contains(quanBai)))
                {
                    kqCaNgang.Add(quanBai);
                }
            }
            if (kqCaNgang.Count < 2)
            {
                kqCaNgang.Clear();
            }
            return kqCaNgang;
        }
        /// <summary>
        /// Collects cards of laBai's suit that are close in rank. Downward, it takes only the
        /// nearest card one or two ranks below. Upward, it keeps going until two ranks in a row are
        /// missing. Example: laBai 20 with 12, 28 and 32 gives 12 below (16 missing), then 28 and
        /// 32 above (24 missing), so the list is [12, 20, 28, 32].
        /// </summary>
        private List<int> CheckCaDoc(int laBai, List<int> danhSachBai)
        {
            List<int> kqCaDoc = new List<int>();
            int soBuocTrong = 0;
            int j = 1;
            // Setting soBuocTrong to 2 on a hit ends the downward search after the first card
            // found.
            while (soBuocTrong < 2)
            {
                if (danhSachBai.Contains(laBai - 4 * j))
                {
                    kqCaDoc.Add(laBai - 4 * j);
                    soBuocTrong = 2;

                }
                else
                {
                    soBuocTrong++;
                }
                j++;
            }
            kqCaDoc.Add(laBai);
            soBuocTrong = 0;
            j = 1;
            // Upward, a hit resets the miss counter to 0, so single gaps are bridged and the
            // search stops after two misses in a row.
            while (soBuocTrong < 2)
            {
                if (danhSachBai.Contains(laBai + 4 * j))
                {
                    kqCaDoc.Add(laBai + 4 * j);
                    soBuocTrong = 0;
                }
                else
                {
                    soBuocTrong++;
                }
                j++;
            }
            // laBai alone is not a near-run.
            if (kqCaDoc.Count < 2)
            {
                kqCaDoc.Clear();
            }
            else
            {
                // Members that also have a same-rank pair pull those cards in, through GhepCa.
                List<int> kqTam = new List<int>();
                foreach (int item in kqCaDoc)
                {
                    kqTam = CheckCaNgang(item, danhSachBai);
                    if (kqTam.Count >= 2)
                    {
                        // GhepCa returns a new list, so reassigning kqCaDoc does not disturb the
                        // foreach, which keeps walking the original members.
                        kqCaDoc = GhepCa(kqCaDoc, kqTam);
                    }
                }
            }
            return kqCaDoc;
        }
        /// <summary>
        /// Union that keeps ca1's order and appends only the cards of ca2 that are not already
        /// present.
        /// </summary>
        private List<int> GhepCa(List<int> ca1, List<int> ca2)
        {
            List<int> kqGop = new List<int>(ca1);
            foreach (int item in ca2)
            {
                if (!kqGop.Contains(item))
                {
                    kqGop.Add(item);
                }
            }
            return kqGop;
        }
        /// <summary>
        /// A same-rank pair is preferred; the near-run is used only when no pair exists. An empty
        /// list means neither exists.
        /// </summary>
        public List<int> CheckCa(int laBai, List<int> danhSachBai)
        {
            List<int> kqCheckCa = new List<int>();
            List<int> kqCaNgang = new List<int>();
            List<int> kqCaDoc = new List<int>();
            kqCaNgang = CheckCaNgang(laBai, danhSachBai);
            kqCaDoc = CheckCaDoc(laBai, danhSachBai);
            // Both helpers return either an empty list or at least two cards.
            if (kqCaNgang.Count >= 2)
            {
                return kqCaNgang;
            }
            else
            {
                if (kqCaDoc.Count >= 2)
                {
                    return kqCaDoc;
                }
            }
            return kqCheckCa;
        }
        /// <summary>
        /// Groups a hand into pairs and near-runs in list order, for sorting. Results are keyed
        /// from 0 upward. A result that shares a card with an earlier entry is merged into it
        /// instead of forming a new entry. The exclusion list for pairs is refilled along the way.
        /// </summary>
        private Dictionary<int, List<int>> kiemTraCa(List<int> danhSachBai)
        {
            Dictionary<int, List<int>> danhSachCaHa = new Dictionary<int, List<int>>();
            int soQuanBai = danhSachBai.Count;
            List<int> ca = new List<int>();
            int indexdanhSachCaHa = 0;
            List<int> danhSachBaiDaDung = new List<int>();
            danhSachBaiDaDung.Clear();
            // Clearing first lets CheckCaNgang see every card of this hand.
            _danhSachCaDaKiemTra.Clear();
            for (int i = 0; i < soQuanBai; i++)
            {
                // Only cards not yet used start a new search.
                if (!danhSachBaiDaDung.Contains(danhSachBai[i]))
                {
                    ca = CheckCa(danhSachBai[i], danhSachBai);
                    if (ca.Count >= 2)
                    {
                        bool daGhepCa = false;
                        foreach (int item in ca)
                        {
                            //Kiem tra trung danh sach
                            if (danhSachBaiDaDung.Contains(item))
                            {
                                // Finds the earlier entry that holds the shared card and merges
                                // the new result into it.
                                foreach (int index1 in danhSachCaHa.Keys)
                                {
                                    if (danhSachCaHa[index1].Contains(item))
                                    {
                                        List<int> newCa = GhepCa(danhSachCaHa[index1], ca);
                                        danhSachCaHa[index1] = newCa;
                                        daGhepCa = true;
                                        // The break right after the assignment also ends the key
                                        // enumeration, so it never resumes after the dictionary
                                        // changed.
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                danhSachBaiDaDung.Add(item);
                                _danhSachCaDaKiemTra.Add(item);
                            }
                        }
                        // If no card was shared, the result becomes a new entry.
                        if (!daGhepCa)
                        {
                            danhSachCaHa.Add(indexdanhSachCaHa, ca);
                            indexdanhSachCaHa++;
                        }
                    }
                }
            }
            return danhSachCaHa;
        }
        public Dictionary<int, List<int>> DanhSachCa(List<int> danhSachBai)
        {
            return kiemTraCa(danhSachBai);
        }
        /// <summary>
        /// Orders a hand for display. First come the cards of the best group combination from
        /// getPhoms, each group ascending. Next come pairs and near-runs from the leftovers, sorted
        /// only when longer than five. Loose cards come last in ascending order. The input
        /// collection is copied, so it is not changed.
        /// </summary>
        public List<int> XepBai(ReadOnlyCollection<int> ds)
        {
            List<int> dsBai = new List<int>(ds);
            List<int> kqSapxep = new List<int>();
            // danhSachBaiLe is the same list as dsBai, so the removals below shrink dsBai too.
            List<int> danhSachBaiLe = dsBai;
            // getPhoms reads the full hand before any card is removed.
            List<List<int>> danhSachPhom = getPhoms(dsBai);
            foreach (List<int> phom in danhSachPhom)
            {
                foreach (int laBai in phom)
                {
                    danhSachBaiLe.Remove(laBai);
                }
            }
            danhSachBaiLe.Sort();
            // Pairs are looked for only among cards that no group uses; this call also refills the
            // pair exclusion list.
            Dictionary<int, List<int>> danhSachCa = DanhSachCa(danhSachBaiLe);
            foreach (List<int> luaChon in danhSachCa.Values)
            {
                foreach (int laBai in luaChon)
                {
                    danhSachBaiLe.Remove(laBai);
                }
            }
            danhSachBaiLe.Sort();
            foreach (List<int> luaChon in danhSachPhom)
            {
                luaChon.Sort();
                kqSapxep.AddRange(luaChon);
            }
            foreach (List<int> luaChon in danhSachCa.Values)
            {
                // Shorter entries keep their build order, for example near-run order followed by
                // merged pair cards.
                if (luaChon.Count > 5)
                {
                    luaChon.Sort();
                }
                kqSapxep.AddRange(luaChon);
            }
            // Cards in neither a group nor a pair end the list in ascending order.
            kqSapxep.AddRange(danhSachBaiLe);
            return kqSapxep;
        }
        /// <summary>
        /// Returns a sorted copy, so cards of one rank end up together and rank order comes first.
        /// </summary>
        public List<int> XepBaiTangDan(ReadOnlyCollection<int> ds)
        {
            List<int> dsBai = new List<int>(ds);
            dsBai.Sort();
            return dsBai;
        }

        /// <summary>
        /// Seat before luotHienTai in turn order. Adding soNguoiChoi keeps the value non-negative
        /// before the modulo. Example: four seats, seat 0 gives 3.
        /// </summary>
        private int GetPrevTurn(int luotHienTai, ThongSoVanBai thongSoVanBai)
        {
            int soNguoiChoi = thongSoVanBai.SoNguoiChoi;
            int prevTurn = (luotHienTai + soNguoiChoi - 1) % soNguoiChoi;
            return prevTurn;
        }
        /// <summary>
        /// Seat after luotHienTai, wrapping to 0. Example: four seats, seat 3 gives 0.
        /// </summary>
        private int GetNextTurn(int luotHienTai, ThongSoVanBai thongSoVanBai)
        {
            int soNguoiChoi = thongSoVanBai.SoNguoiChoi;
            int nextTurn = (luotHienTai +  1) % soNguoiChoi;
            return nextTurn;
        }

        /// <summary>
        /// Advances num, an ascending list of k indexes below n, to the next combination in
        /// lexicographic order. It returns false when num is already the last one. Example with n 4
        /// and k 2: [0, 1], [0, 2], [0, 3], [1, 2], [1, 3], [2, 3], and then false.
        /// </summary>
        private static bool NextCombination(List<int> num, int n, int k)
        {
            bool finished = false;
            bool changed = finished = false;

            // With no positions there is no next combination.
            if (k <= 0) return false;

            int i = k - 1;
            while (!finished && !changed)
            {
                // Position i can grow up to n - k + i; beyond that the positions to its right
                // could not stay strictly larger. Example: n 4 and k 2 lets position 0 reach 2 and
                // position 1 reach 3.
                if (num[i] < (n - 1) - (k - 1) + i)
                {
                    /* Index i can be incremented */
                    num[i] += 1;
                    if (i < (k - 1))
                    {
                        /* Set subsequent elements */
                        for (int j = i + 1; j < k; j++)
                            num[j] = num[j - 1] + 1;
                    }
                    changed = true;
                }
                // After position 0 is checked there is nowhere left to move, so the loop ends.
                finished = (i == 0);
                i -= 1;
            }
            return changed;
        }
        /// <summary>
        /// Returns every k-card subset of elements in lexicographic index order, each as a new
        /// list. Null is returned when k exceeds the count; callers in this class keep k within it.
        /// A k of 0 gives one empty combination.
        /// </summary>
        public static List<List<int>> Combinations(List<int> elements, int k)
        {
            var result = new List<List<int>>();
            var elem = new List<int>(elements);
            int n = elem.Count;
            // Callers pass the result to AddRange, which needs a non-null list.
            if (k > n)
            {
                return null;
            }
            /* The index array */
            var num = new List<int>();

            // Starts from the first combination, indexes 0 to k - 1.
            for (int i = 0; i < k; i++)
            {
                num.Add(i);
            }
            // The first combination is recorded before the first advance, so none is skipped.
            do
            {
                // Indexes are mapped through a copy of the input, so later changes to the caller's
                // list do not affect the combinations.
                var combination = num.Select(index => elem[index]).ToList();
                result.Add(combination);
            } while (NextCombination(num, n, k));
            return result;
        }

    }

}
