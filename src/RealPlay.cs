/*
 * Runs one four-seat card match: Awake builds the match settings, the AI reactors, the player list
 * and an EnviromentReal, subscribes to its events and starts its DanhBai coroutine. The
 * environment drives play and raises events; each handler forwards them to GameObjectManager for
 * display, records to MatchSaver, and fires AILab reactions. Seat 0 is the local player, whose
 * balance, name and avatar come from ZPlayerPrefs, and only seat 0's events push a MatchState to
 * the UI or attach tap callbacks. The public HanhDong methods act only while _luotTurnHienTai is
 * 0.
 */
using Config;
using Manager;
using Phom.NgonNgu;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Phom;
using UnityEngine;

public class RealPlay : MonoBehaviour
{
	private void Awake()
	{
		this._objManager = base.GetComponent<GameObjectManager>();
		this._playerAvatar = base.GetComponent<PlayerAvatars>();
		// Handlers are attached before the coroutine starts: StartCoroutine runs DanhBai up to its
		// first yield at once, and any event raised in that stretch would otherwise reach no one.
		this.KhoiTao();
		this.SetupHandler();
		base.StartCoroutine(this._enviroment.DanhBai());
	}

	private void KhoiTao()
	{
		// Order matters: the later steps read _thongSoVanBai, and KhoiTaoMoiTruong needs
		// _playerInfos to be filled.
		this.KhoiTaoVanBai();
		this.KhoiTaoAI();
		this.KhoiTaoNguoiChoi();
		this.KhoiTaoMoiTruong();
	}

	private void KhoiTaoVanBai()
	{
		// Four seats, the bet saved by the bet popup, and a level derived from the saved balance;
		// this replaces the field's default of (4, 10, 0).
		this._thongSoVanBai = new ThongSoVanBai(4, ZPlayerPrefs.GetLong("moneyBet"), LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("playerXu")));
		// Start time, used by TongKetVanBai to report the match duration.
		this._timeStart = Time.time;
		PlayerPrefs.SetInt("level", LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("playerXu")));
		PlayerPrefs.Save();
		Singleton<AdMobManager>.Instance.LoadInterstitial();
		Singleton<AdMobManager>.Instance.HideBanner();
	}

	private void KhoiTaoAI()
	{
		// The static list is rebuilt on every load, with one reactor per seat index, so seat i's
		// reactions go to _aiAnalyzes[i].
		RealPlay._aiAnalyzes = new List<AILab.Analyze>();
		for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
		{
			RealPlay._aiAnalyzes.Add(new AILab.Analyze(this, i));
		}
	}

	private IEnumerator NghiLauCoroutine(int turn, MatchState matchState)
	{
		// Waits between 4 and 6 times Const.ThoiGianChoAI before deciding.
		float timeWait = UnityEngine.Random.RandomRange(Const.ThoiGianChoAI * 4f, Const.ThoiGianChoAI * 6f);
		yield return new WaitForSeconds(timeWait);
		// Fires if no reaction was sent yet this round, the turn and state still match what was
		// captured, and a 50% roll passes; or else if it is seat 0's turn and a 70% roll passes.
		// The second clause ignores nghiLauCall and the captured values.
		if ((!this.nghiLauCall && turn == this._luotTurnHienTai && this._matchState == matchState && UnityEngine.Random.RandomRange(0f, 1f) > 0.5f)
			|| (this._luotTurnHienTai == 0 && UnityEngine.Random.RandomRange(0f, 1f) > 0.3f))
		{
			RealPlay._aiAnalyzes[Util.RandomKhac(1, 4, this._luotTurnHienTai)].Action(new AILab.EventHit(AILab.ActionType.NghiLau, 2));
			this.nghiLauCall = true;
		}
	}

	private void KhoiTaoNguoiChoi()
	{
		// _playerInfos is static, so after a scene reload (ChoiLai) it still holds the previous
		// match's players and is reused.
		if (RealPlay._playerInfos != null)
		{
			for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
			{
				// OnDestroy removed these subscriptions, so they are attached again for this
				// instance.
				RealPlay._playerInfos[i].ChangeHandler += this.CapNhatAvatar;
			}
			// Only AI seats 1 to 3 are checked; a seat whose balance is below the bet is replaced.
			for (int j = 1; j < this._thongSoVanBai.SoNguoiChoi; j++)
			{
				if (RealPlay._playerInfos[j].SoXu - ZPlayerPrefs.GetLong("moneyBet") < 0L)
				{
					ThongTinNguoiChoi nguoiChoiMoi = Util.RandomNguoiChoiMoi(j, RealPlay._playerInfos, this._thongSoVanBai.Level);
					ThongTinNguoiChoi nguoiChoiCu = RealPlay._playerInfos[j];
					NotiBoard.OpenNoti(string.Concat(new string[]
					{
						nguoiChoiCu.Ten,
						" đã thua sạch Xu, ",
						nguoiChoiMoi.Ten,
						" sẽ vào thay"
					}), delegate
					{
					});
					// The old object is changed in place rather than swapped out, so its list slot
					// and ChangeHandler subscription stay. ThemXu gets the difference, e.g. old 50
					// and new 2000 passes 1950.
					nguoiChoiCu.Ten = nguoiChoiMoi.Ten;
					nguoiChoiCu.ThemXu(nguoiChoiMoi.SoXu - nguoiChoiCu.SoXu);
					nguoiChoiCu.IdAvt = nguoiChoiMoi.IdAvt;
				}
			}
			// Seat 0 is brought in line with the saved balance using the same difference trick.
			RealPlay._playerInfos[0].ThemXu(ZPlayerPrefs.GetLong("playerXu") - RealPlay._playerInfos[0].SoXu);
			RealPlay._playerInfos[0].Ten = ZPlayerPrefs.GetString("playerName");
			RealPlay._playerInfos[0].IdAvt = ZPlayerPrefs.GetInt("idAvatar");
			this._playerAvatar.SetupPlayerAvatar(RealPlay._playerInfos);
		}
		else
		{
			this.TaoBanChoiMoi();
		}
	}

	public void TaoBanChoiMoi()
	{
		RealPlay._playerInfos = new List<ThongTinNguoiChoi>();
		RealPlay._playerInfos.Add(new ThongTinNguoiChoi(ZPlayerPrefs.GetLong("playerXu"), ZPlayerPrefs.GetString("playerName"), ZPlayerPrefs.GetInt("idAvatar")));
		// The last generated player is removed; indices 0 to 3 are read later, so at least four
		// entries must remain.
		RealPlay._playerInfos.AddRange(Util.RandomNguoiChoi(this._thongSoVanBai));
		RealPlay._playerInfos.RemoveAt(RealPlay._playerInfos.Count - 1);
		for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
		{
			RealPlay._playerInfos[i].ChangeHandler += this.CapNhatAvatar;
		}
		this._playerAvatar.SetupPlayerAvatar(RealPlay._playerInfos);
	}

	private void KhoiTaoMoiTruong()
	{
		this._enviroment = new EnviromentReal(this._thongSoVanBai, RealPlay._playerInfos);
		this._gameRules = new GameRules(this._enviroment);
		// Starting balances of all four seats are stored in the match record, together with the
		// first player and the bet.
		long[] values = new long[]
		{
			RealPlay._playerInfos[0].SoXu,
			RealPlay._playerInfos[1].SoXu,
			RealPlay._playerInfos[2].SoXu,
			RealPlay._playerInfos[3].SoXu
		};
		this._matchSaver.SetFirstPlayer(this._enviroment.GetNguoiChoiDauTien);
		this._matchSaver.SetBetValue(this._thongSoVanBai.SoTienCuoc);
		this._matchSaver.SetCurrentMoney(values);
	}

	private void CapNhatAvatar(object sender, EventArgs e)
	{
		this._playerAvatar.SetupPlayerAvatar(RealPlay._playerInfos);
	}

	private void ChiaBai(object sender, EventArgs e)
	{
		// Each event handler casts e to the argument type that its event is known to carry; the
		// wrong type would throw here.
		ChiaBaiEventArgs args = (ChiaBaiEventArgs)e;
		this._matchSaver.SetDanhSachBai(args.PlayerIndex, args.DanhSachQuanBai);
		if (args.PlayerIndex == 0)
		{
			Debug.Log("Click quan add Listener: ");
			// Only seat 0's cards get a tap callback, which toggles the card to discard through
			// ChonLaBaiDeDanh.
			this._objManager.ChiaBai(args.PlayerIndex, this._gameRules.XepBaiTangDan(args.DanhSachQuanBai), delegate(int laBai)
			{
				this.ChonLaBaiDeDanh(laBai);
			});
			this.SetMatchState(MatchState.ChiaBai);
		}
		else
		{
			this._objManager.ChiaBai(args.PlayerIndex, this._gameRules.XepBaiTangDan(args.DanhSachQuanBai), null);
		}
	}

	private void NguoiChoiBatDau(object sender, EventArgs e)
	{
		WaitForPlayerEventArgs args = (WaitForPlayerEventArgs)e;
		this._objManager.SetBorderDenLuot(args.PlayerIndex);
		this._luotTurnHienTai = args.PlayerIndex;
		if (args.PlayerIndex == 0)
		{
			this.SetMatchState(MatchState.Danh);
		}
		// Captures the turn and state at the start of the turn so that NghiLauCoroutine can check
		// that nothing has changed once its wait ends.
		base.StartCoroutine(this.NghiLauCoroutine(this._luotTurnHienTai, this._matchState));
		this.XepBai();
	}

	private void ChoNguoiChoi(object sender, EventArgs e)
	{
	}

	private void NguoiChoiDuocAn(object sender, EventArgs e)
	{
		NguoiChoiLaBaiEventArgs args = (NguoiChoiLaBaiEventArgs)e;
		if (args.PlayerIndex == 0)
		{
			// Shows the card that can be taken in seat 0's hand area; tapping it takes the card
			// through HanhDongAn.
			this._objManager.HienBanTay(args.PlayerIndex, args.LaBai, delegate
			{
				this.HanhDongAn();
			});
			this.SetMatchState(MatchState.ChoBocAn);
		}
		// Here and in the other handlers the field is updated for every seat, while SetMatchState
		// (which also updates the UI) is called only for seat 0.
		this._matchState = MatchState.ChoBocAn;
	}

	private void NguoiChoiAn(object sender, EventArgs e)
	{
		NguoiChoiLaBaiEventArgs args = (NguoiChoiLaBaiEventArgs)e;
		this._objManager.XoaHetBanTay();
		int playerIndex = args.PlayerIndex;
		if (playerIndex == 0)
		{
			// Seat 0's card is placed by its remaining-card count; AI cards use 0.
			this._objManager.AnLaBai(playerIndex, args.LaBai, this._enviroment.GetSoBaiConLai(playerIndex));
			// Invoke looks the method up by its name string, so renaming XepBai breaks this
			// silently. The delay lets the take animation play before the hand is re-sorted.
			base.Invoke("XepBai", Const.ThoiGianPhatBai);
			this._laBaiSeDanh = -1;
			this.SetMatchState(MatchState.Danh);
			// The reaction comes from the previous seat, whose discard was taken, at strength 2;
			// when an AI takes a card, that AI itself reacts at strength 1.
			RealPlay._aiAnalyzes[TurnManager.Instance.GetPrevTurn(playerIndex)].Action(new AILab.EventHit(AILab.ActionType.AnBai, 2));
		}
		else
		{
			this._objManager.AnLaBai(playerIndex, args.LaBai, 0);
			RealPlay._aiAnalyzes[playerIndex].Action(new AILab.EventHit(AILab.ActionType.AnBai, 1));
		}
		this._matchState = MatchState.Danh;
		this._enviroment.GetNguoiChoiTruoc(args.PlayerIndex);
	}

	private void NguoiChoiBocBai(object sender, EventArgs e)
	{
		NguoiChoiLaBaiEventArgs args = (NguoiChoiLaBaiEventArgs)e;
		this._objManager.XoaHetBanTay();
		int playerIndex = args.PlayerIndex;
		if (playerIndex == 0)
		{
			// A drawn card gets the same tap-to-select callback as the dealt cards.
			this._objManager.DiChuyenLaBai(playerIndex, args.LaBai, this._enviroment.GetSoBaiConLai(playerIndex), delegate(int laBai)
			{
				this.ChonLaBaiDeDanh(laBai);
			});
			this.XepBai();
			this.SetMatchState(MatchState.Danh);
		}
		else
		{
			this._objManager.DiChuyenLaBai(playerIndex, args.LaBai, 0, null);
		}
		this._matchState = MatchState.Danh;
	}

	private void ThayDoiXu(object sender, EventArgs e)
	{
		ThayDoiXuEventArgs args = (ThayDoiXuEventArgs)e;
		this._objManager.ThayDoiXu(args.SoXuThayDoi);
		this._matchSaver.SetMoneysChange(args.SoXuThayDoi);
	}

	private void NguoiChoiDanhBai(object sender, EventArgs e)
	{
		NguoiChoiLaBaiEventArgs args = (NguoiChoiLaBaiEventArgs)e;
		// The discard pile count of the playing seat places the new card next to the earlier ones.
		this._objManager.DanhBai(args.PlayerIndex, args.LaBai, this._enviroment.GetSoBaiDaDanh(args.PlayerIndex));
		if (args.PlayerIndex == 0)
		{
			this.XepBai();
			this.SetMatchState(MatchState.DanhXong);
			// The discarded card can no longer be selected.
			this._laBaiSeDanh = -1;
		}
		this._matchState = MatchState.DanhXong;
	}

	private void ChuyenBai(object sender, EventArgs e)
	{
		ChuyenBaiEventArgs args = (ChuyenBaiEventArgs)e;
		// The card is placed by the receiver's discard count, since it lands in the receiver's
		// pile.
		this._objManager.ChuyenBai(args.NguoiChuyen, args.NguoiNhan, args.LaBai, this._enviroment.GetSoBaiDaDanh(args.NguoiNhan));
	}

	private void GoiYGuiBai(object sender, EventArgs e)
	{
		GoiYGuiBaiEventArgs args = (GoiYGuiBaiEventArgs)e;
		// Unlike most handlers, this one does not check PlayerIndex before changing the UI state.
		this.SetMatchState(MatchState.Gui);
		this._objManager.GoiYGuiBai(args.DsGoiYGui);
	}

	private void GuiBai(object sender, EventArgs e)
	{
		GuiBaiEventArgs guiBaiEventArgs = (GuiBaiEventArgs)e;
		// NguoiNhan -1 means no card was passed on; for seat 0 the UI goes back into the Gui
		// state.
		if (guiBaiEventArgs.NguoiNhan == -1)
		{
			if (guiBaiEventArgs.NguoiChuyen == 0)
			{
				this.SetMatchState(MatchState.Gui);
			}
		}
		else
		{
			// The receiver's laid-down melds are redrawn from the environment.
			this._objManager.GuiBai(guiBaiEventArgs.NguoiNhan, this._enviroment.GetPhomHa(guiBaiEventArgs.NguoiNhan));
			if (guiBaiEventArgs.NguoiChuyen == 0)
			{
				this.XepBai();
			}
			else
			{
				RealPlay._aiAnalyzes[guiBaiEventArgs.NguoiChuyen].Action(new AILab.EventHit(AILab.ActionType.GuiBai, 1));
			}
		}
		this._matchState = MatchState.Gui;
	}

	private void GoiYHaPhom(object sender, EventArgs e)
	{
		HaPhomEventArgs args = (HaPhomEventArgs)e;
		if (args.PlayerIndex == 0)
		{
			this._objManager.GoiYHaPhom(args.DanhSachPhomHa);
			// When melds are suggested, HanhDongDanhHaGui refuses an empty selection in the Ha
			// state.
			this.forceHaPhom = (args.DanhSachPhomHa.Count > 0);
			Debug.Log("[The] danh sach phom ha " + args.DanhSachPhomHa.Count);
			this.SetMatchState(MatchState.Ha);
		}
	}

	private void HaPhom(object sender, EventArgs e)
	{
		HaPhomEventArgs args = (HaPhomEventArgs)e;
		this._objManager.HaPhom(args.PlayerIndex, args.DanhSachPhomHa);
		if (args.PlayerIndex == 0)
		{
			this.XepBai();
		}
		else if (args.DanhSachPhomHa != null && args.DanhSachPhomHa.Count > 1)
		{
			RealPlay._aiAnalyzes[args.PlayerIndex].Action(new AILab.EventHit(AILab.ActionType.HaPhom, 1));
		}
		if (args.DanhSachPhomHa == null || args.DanhSachPhomHa.Count == 0)
		{
			RealPlay._aiAnalyzes[Util.RandomKhac(1, 4, args.PlayerIndex)].Action(new AILab.EventHit(AILab.ActionType.ThoiHang, 2));
		}
		this.SetMatchState(MatchState.HaXong);
	}

	private void DoiLuot(object sender, EventArgs e)
	{
		DoiLuotEventArgs args = (DoiLuotEventArgs)e;
		this._objManager.SetBorderDenLuot(args.PlayerIndex);
		this._luotTurnHienTai = args.PlayerIndex;
		if (args.PlayerIndex == 0)
		{
			// -1 shows the hand area with no card offered to take.
			this._objManager.HienBanTay(args.PlayerIndex, -1, null);
			this.SetMatchState(MatchState.ChoBocAn);
			// The flag is cleared only here, at the start of seat 0's turn, so each of seat 0's
			// turns allows a new reaction.
			this.nghiLauCall = false;
			base.StartCoroutine(this.NghiLauCoroutine(this._luotTurnHienTai, this._matchState));
		}
		this._matchState = MatchState.ChoBocAn;
	}

	private void TaiLuot(object sender, EventArgs e)
	{
		DoiLuotEventArgs args = (DoiLuotEventArgs)e;
		this._objManager.TaiLuot(args.PlayerIndex);
		RealPlay._aiAnalyzes[Util.RandomKhac(1, 4, args.PlayerIndex)].Action(new AILab.EventHit(AILab.ActionType.TaiLuot, 2));
	}

	private void KetThucVanBai(object sender, EventArgs e)
	{
		KetThucVanEventArgs args = (KetThucVanEventArgs)e;
		this._objManager.KetThuc(args.KieuKetThuc, args.SoXuThayDoi, args.DanhSachXepHang);
		// Needs at least four ranking entries.
		this._matchSaver.SetBxh(new int[]
		{
			args.DanhSachXepHang[0],
			args.DanhSachXepHang[1],
			args.DanhSachXepHang[2],
			args.DanhSachXepHang[3]
		});
		for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
		{
			// All hands are revealed at the end.
			this._objManager.HienThiBaiConLai(i, this._enviroment.GetDanhSachBaiDeXep(i));
		}
		this.SetMatchState(MatchState.KetThuc);
		// If seat 0 lost coins, each AI seat that gained reacts at strength 2; if seat 0 gained,
		// one other seat reacts at strength 1; with no change, none react.
		if (args.SoXuThayDoi[0] < 0L)
		{
			for (int j = 1; j < args.SoXuThayDoi.Count; j++)
			{
				if (args.SoXuThayDoi[j] > 0L)
				{
					RealPlay._aiAnalyzes[j].Action(new AILab.EventHit(AILab.ActionType.ThoiHang, 2));
				}
			}
		}
		if (args.SoXuThayDoi[0] > 0L)
		{
			RealPlay._aiAnalyzes[Util.RandomKhac(1, 4, 0)].Action(new AILab.EventHit(AILab.ActionType.ThoiHang, 1));
		}
	}

	private void DuoiNguoiChoi(object sender, EventArgs e)
	{
	}

	private void CapNhatXuNguoiChoi(object sender, EventArgs e)
	{
		// Called after a rewarded ad: seat 0 is synced to the saved balance and the seat widgets
		// are redrawn.
		RealPlay._playerInfos[0].ThemXu(ZPlayerPrefs.GetLong("playerXu") - RealPlay._playerInfos[0].SoXu);
		this._playerAvatar.SetupPlayerAvatar(RealPlay._playerInfos);
	}

	private void SetMatchState(MatchState state)
	{
		this._matchState = state;
		this._objManager.SetMatchState(this._matchState);
	}

	private void ChonLaBaiDeDanh(int laBai)
	{
		// Tapping the selected card again clears the selection: with 12 selected, tapping 12 gives
		// -1, and tapping 7 gives 7.
		if (this._laBaiSeDanh == laBai)
		{
			this._laBaiSeDanh = -1;
		}
		else
		{
			this._laBaiSeDanh = laBai;
		}
	}

	/// <summary>
	/// A single button whose action depends on _matchState: discard, lay down melds or pass cards;
	/// other states do nothing.
	/// </summary>
	public void HanhDongDanhHaGui()
	{
		if (this._luotTurnHienTai != 0)
		{
			return;
		}
		switch (this._matchState)
		{
		case MatchState.Danh:
			// -1 means no card is selected.
			if (this._laBaiSeDanh >= 0)
			{
				if (this._enviroment.KiemTraCoTheDanh(this._luotTurnHienTai, this._laBaiSeDanh))
				{
					this._enviroment.HanhDongDanh(this._laBaiSeDanh);
				}
				else
				{
					NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_BaiDaAnPhom);
				}
			}
			else
			{
				NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_ChonQuanBai);
			}
			break;
		case MatchState.Ha:
			// The checks run in order: a required but empty selection, then the taken cards being
			// included, then meld validity. Only the first failure is shown.
			if (this.forceHaPhom && this._objManager.DsBaiHaNguoiChoi.Count <= 0)
			{
				NotiBoard.FadeText("Vui lòng chọn quân bài để hạ phỏm");
			}
			else if (!this._enviroment.KiemTraPhomChuaBaiDaAn(this._objManager.DsBaiHaNguoiChoi))
			{
				NotiBoard.FadeText("Vui lòng chọn lá bài bạn đã ăn");
			}
			else if (!this._enviroment.KiemTraPhomHopLe(this._objManager.DsBaiHaNguoiChoi))
			{
				NotiBoard.FadeText("Phỏm không hợp lệ! Hãy chọn lại");
			}
			else
			{
				// The selection is given to the environment before the action is run.
				this._enviroment.SetDsBaiHa(this._objManager.DsBaiHaNguoiChoi);
				this._enviroment.HanhDong(ActionHit.Ha);
			}
			break;
		case MatchState.Gui:
		{
			// SetDsBaiGui both checks and stores the cards to pass; the action runs only if it
			// returns true.
			if (this._enviroment.SetDsBaiGui(this._objManager.DsGuiBaiNguoiChoi))
			{
				this._enviroment.HanhDong(ActionHit.Gui);
			}
			else
			{
				NotiBoard.FadeText("Bài gửi không hợp lệ. Vui lòng kiểm tra lại!");
			}
			break;
		}
		}
	}

	public void HanhDongBoc()
	{
		if (this._luotTurnHienTai != 0)
		{
			return;
		}
		this._enviroment.HanhDong(ActionHit.Boc);
	}

	public void HanhDongAn()
	{
		if (this._luotTurnHienTai != 0)
		{
			return;
		}
		this._enviroment.HanhDong(ActionHit.An);
	}

	private void XepBai()
	{
		List<int> list;
		// Only seat 0's hand is sorted; any mode other than the two listed sorts in ascending
		// order.
		switch (this._loaiXepBai)
		{
		case LoaiSort.TangDan:
			list = this._gameRules.XepBaiTangDan(this._enviroment.GetDanhSachBaiDeXep(0));
			break;
		case LoaiSort.Phom:
			list = this._gameRules.XepBai(this._enviroment.GetDanhSachBaiDeXep(0));
			break;
		default:
			list = this._gameRules.XepBaiTangDan(this._enviroment.GetDanhSachBaiDeXep(0));
			break;
		}
		this._objManager.HienThiBaiConLai(0, list.AsReadOnly());
		// Sorting moves the card widgets, so the selected card is cleared.
		this._laBaiSeDanh = -1;
	}

	public void HanhDongXepBai()
	{
		// Switches between ascending and meld sorting; any other mode stays as it is.
		LoaiSort loaiXepBai = this._loaiXepBai;
		if (loaiXepBai != LoaiSort.TangDan)
		{
			if (loaiXepBai == LoaiSort.Phom)
			{
				this._loaiXepBai = LoaiSort.TangDan;
			}
		}
		else
		{
			this._loaiXepBai = LoaiSort.Phom;
		}
		this.XepBai();
		Singleton<global::Manager.Audio>.Instance.PlaySoundUpDown();
	}

	public void ShowEmotion(int index, Sprite myEmotionSprite)
	{
		this._objManager.ShowEmotion(index, myEmotionSprite);
	}

	public void PlayVoice(int index, AudioClip[] myAudioVoice)
	{
		this._objManager.PlayVoice(index, myAudioVoice);
	}

	public void ChoiLai()
	{
		// A replay needs a balance at least equal to the bet: 100 against 100 reloads, 99 against
		// 100 opens the top-up notice.
		if (ZPlayerPrefs.GetLong("playerXu") - ZPlayerPrefs.GetLong("moneyBet") >= 0L)
		{
			Singleton<ScreenFaderSingleton>.Instance.FadeAndReloadLevel();
			return;
		}
		AnalyticManager.HetXu();
		NotiBoard.OpenNoti("Bạn không đủ Xu để chơi lại, hãy kiếm thêm Xu để tiếp tục chơi", delegate
		{
			this._objManager.OpenThemXu();
		});
	}

	public void TongKetVanBai(long xuNhanDuoc, bool hienThiVideo)
	{
		// A promo shown and not watched was passed over: by Lily's button, or its time ran out.
		AnalyticManager.TongKetVanBai(xuNhanDuoc, Time.time - this._timeStart, this._suDungTuDong, xuNhanDuoc > 0L, hienThiVideo, VideoPromoteManager.IsRewarded, hienThiVideo && !VideoPromoteManager.IsRewarded, this._objManager.HienThiTrungGian);
		this._matchSaver.Save();
	}

	public void BatTatAuto(bool b)
	{
		this._enviroment.BatTatAuto(b);
		if (b)
		{
			NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_BatTuDong);
			// Counts only the switches to on, for the analytics in TongKetVanBai.
			this._suDungTuDong++;
		}
		else
		{
			NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_TatTuDong);
		}
		Singleton<global::Manager.Audio>.Instance.PlaySoundClick();
	}

	public void MienThuaXu()
	{
		this._enviroment.MienThuaXu();
	}

	public void NhanDoiXu()
	{
		this._enviroment.NhanDoiXu();
	}

	public void UpdateXu()
	{
		this._enviroment.UpdateXu();
	}

	private void SetupHandler()
	{
		// Every subscription is removed in OnDestroy, because the environment, the ad singleton
		// and the static player list can outlive this component.
		Singleton<AdVideoManager>.Instance.OnAdRewarded += this.CapNhatXuNguoiChoi;
		this._enviroment.ChiaBaiHandler += this.ChiaBai;
		this._enviroment.ChoNguoiChoiHandler += this.ChoNguoiChoi;
		this._enviroment.NguoiChoiBatDauHandler += this.NguoiChoiBatDau;
		this._enviroment.NguoiChoiDuocAnHandler += this.NguoiChoiDuocAn;
		this._enviroment.NguoiChoiAnHandler += this.NguoiChoiAn;
		this._enviroment.ThayDoiXuHandler += this.ThayDoiXu;
		this._enviroment.BocBaiHandler += this.NguoiChoiBocBai;
		this._enviroment.DanhBaiHandler += this.NguoiChoiDanhBai;
		this._enviroment.ChuyenBaiHandler += this.ChuyenBai;
		this._enviroment.GuiBaiHandler += this.GuiBai;
		this._enviroment.HaPhomHandler += this.HaPhom;
		this._enviroment.DoiLuotHandler += this.DoiLuot;
		this._enviroment.TaiLuotHandler += this.TaiLuot;
		this._enviroment.KetThucHandler += this.KetThucVanBai;
		this._enviroment.GoiYGuiBaiHandler += this.GoiYGuiBai;
		this._enviroment.GoiYHaPhomHandler += this.GoiYHaPhom;
	}

	private void OnDestroy()
	{
		// Any exception here is swallowed, e.g. if the environment was never created.
		try
		{
			this._enviroment.ChiaBaiHandler -= this.ChiaBai;
			this._enviroment.ChoNguoiChoiHandler -= this.ChoNguoiChoi;
			this._enviroment.NguoiChoiBatDauHandler -= this.NguoiChoiBatDau;
			this._enviroment.NguoiChoiDuocAnHandler -= this.NguoiChoiDuocAn;
			this._enviroment.NguoiChoiAnHandler -= this.NguoiChoiAn;
			this._enviroment.ThayDoiXuHandler -= this.ThayDoiXu;
			this._enviroment.BocBaiHandler -= this.NguoiChoiBocBai;
			this._enviroment.DanhBaiHandler -= this.NguoiChoiDanhBai;
			this._enviroment.ChuyenBaiHandler -= this.ChuyenBai;
			this._enviroment.GuiBaiHandler -= this.GuiBai;
			this._enviroment.HaPhomHandler -= this.HaPhom;
			this._enviroment.DoiLuotHandler -= this.DoiLuot;
			this._enviroment.TaiLuotHandler -= this.TaiLuot;
			this._enviroment.KetThucHandler -= this.KetThucVanBai;
			this._enviroment.ChuyenBaiHandler -= this.ChuyenBai;
			this._enviroment.GoiYGuiBaiHandler -= this.GoiYGuiBai;
			this._enviroment.GoiYHaPhomHandler -= this.GoiYHaPhom;
			Singleton<AdVideoManager>.Instance.OnAdRewarded -= this.CapNhatXuNguoiChoi;
			for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
			{
				RealPlay._playerInfos[i].ChangeHandler -= this.CapNhatAvatar;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Static, indexed by seat number, and rebuilt in KhoiTaoAI.
	/// </summary>
	private static List<AILab.Analyze> _aiAnalyzes = new List<AILab.Analyze>();

	private static AILab.Voice _aiVoice = new AILab.Voice();

	/// <summary>
	/// Seat whose turn it is; the player buttons act only while it is 0.
	/// </summary>
	private int _luotTurnHienTai;

	private ThongSoVanBai _thongSoVanBai = new ThongSoVanBai(4, 10L, 0);

	private MatchState _matchState;

	/// <summary>
	/// Card chosen by seat 0 to discard, or -1 if none.
	/// </summary>
	private int _laBaiSeDanh = -1;

	private LoaiSort _loaiXepBai;

	private GameObjectManager _objManager;

	private EnviromentReal _enviroment;

	private GameRules _gameRules;

	/// <summary>
	/// Static, so the same opponents and balances carry over from one scene reload to the next.
	/// </summary>
	private static List<ThongTinNguoiChoi> _playerInfos;

	private PlayerAvatars _playerAvatar;

	private float _timeStart;

	/// <summary>
	/// Set once a NghiLau reaction has fired, and cleared at the start of seat 0's turn.
	/// </summary>
	private bool nghiLauCall;

	private bool forceHaPhom;

	/// <summary>
	/// Number of times auto play was turned on during this match.
	/// </summary>
	private int _suDungTuDong;

	private MatchSaver _matchSaver = new MatchSaver();
}
