using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Phom;
using Phom.NgonNgu;
using Manager;
using Config;
using System.Linq;

public class GameObjectManager : MonoBehaviour
{
    [Header("General")]
    public GameObject _boBaiMiddle;
    /// <summary>
    /// Face-down card image that is moved from the middle deck to another seat's back card when
    /// that seat receives a card; the real card object is never shown moving there.
    /// </summary>
    public GameObject _tempMatBai;
    /// <summary>
    /// Invisible marker: it is reparented to a seat and given a local position, and its world
    /// position then serves as the tween target, so targets can be written in that seat's local
    /// layout.
    /// </summary>
    public GameObject _matBaiVoHinh;
    public GameObject _buttonChoiLai;
    public GameObject _buttonDanh;
    public GameObject _buttonXepBai;
    public GameObject _popupThemXU;
    public GameObject[] Players;
    public GameObject[] _viTriDanh;
    public GameObject[] _viTriHa;
    public GameObject[] _viTriTien;
    /// <summary>
    /// One "BackCard" child per entry in Players, in the same order; every seat layout is measured
    /// from its local position.
    /// </summary>
    GameObject[] _backCards;
    public Text _numberCardLeft;
    public Image[] _emotionImages;
    public AudioSource _voiceSources;

    /// <summary>
    /// Indexed by card number: every laBai passed to a method is used directly as an index here, so
    /// card numbers follow the order in which Resources.LoadAll returns the "Cards" sprites.
    /// </summary>
    List<GameObject> _boBaiObj = new List<GameObject>();
    List<GameObject> _danhSachBanTay = new List<GameObject>();
    /// <summary>
    /// Keyed by seat index 0 to Players.Length - 1; KhoiTaoBien replaces every list at the start of
    /// each round.
    /// </summary>
    Dictionary<int, List<GameObject>> _dsBaiDaDanh = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Cards each seat has taken, in the order taken; AnLaBai uses the count and the last entry to
    /// place the next one.
    /// </summary>
    Dictionary<int, List<GameObject>> _dsBaiDaAn = new Dictionary<int, List<GameObject>>();
    List<GameObject> _listTextParticle = new List<GameObject>();
    List<GameObject> _listTextMoney = new List<GameObject>();
    GameObject[] _borderAvatars;
    GameObject[] _avatars;
    GameObject _mainCanvas;
    GameObject _laBaiAn;
    /// <summary>
    /// The single raised card in the local seat's hand for plain selection, or null when none is
    /// raised.
    /// </summary>
    GameObject _baiDaChon;
    /// <summary>
    /// Counter shown on _numberCardLeft; each dealt or drawn card lowers it by one and
    /// RefreshSoBaiConLai hides the middle deck once it reaches zero.
    /// </summary>
    int _soBaiConLai = 52;
    Vector2 size;
    Sprite _spriteLaBai;
    List<int> _dsBaiGui = new List<int>();
    List<int> _dsBaiHa = new List<int>();
    RealPlay _context;
    MatchState _matchState = MatchState.BatDauVan;

    bool _isKetThuc;
    public bool HienThiTrungGian;
    VideoPromoteManager _videoPromoteManager;
    /// <summary>
    /// Per-seat busy flags for voice playback, so seat indexes passed to PlayVoice must be 0 to 3.
    /// </summary>
    bool[] _nguoiChoiDangNoi = new bool[4];

    void Awake()
    {
        // The canvas must be found before LoadBoBai, since every card object is created under it.
        _mainCanvas = GameObject.Find("Canvas");
        // RealPlay and VideoPromoteManager must sit on the same GameObject as this component.
        _context = GetComponent<RealPlay>();
        _videoPromoteManager = GetComponent<VideoPromoteManager>();

        LoadBoBai();

        // TimObject has to run before BatDauVanBai, because KhoiTaoBien reads _borderAvatars,
        // which TimObject fills.
        TimObject();

        // Card size and sprite come from the first card, so the Cards folder must hold at least
        // one sprite; every layout offset below is derived from this size.
        size = _boBaiObj[0].GetComponent<RectTransform>().sizeDelta;
        _spriteLaBai = _boBaiObj[0].GetComponent<Image>().sprite;

        BatDauVanBai();

        SetupObjBegin();

        Audio.Instance.PlaySoundJoin();
    }

    public void BatDauVanBai()
    {
        // Gathers every card into the middle deck and then resets the per-seat lists and the
        // end-of-round flag, so all cards from the previous round are back in the deck before
        // dealing starts.
        ChuyenHetBaiVaoGiua();
        KhoiTaoBien();
    }

    void LoadBoBai()
    {
        // One instance of the card prefab per sprite, scaled by 2 and sent behind the canvas's
        // other children.
        var laBaiPrefab = Resources.Load<GameObject>("LaBai");
        var sprites = Resources.LoadAll<Sprite>("Cards");
        foreach (var sprite in sprites)
        {
            GameObject go = Instantiate(laBaiPrefab, _mainCanvas.transform);
            go.transform.localScale = Vector3.one * 2;
            go.transform.GetComponent<Image>().sprite = sprite;
            go.transform.SetAsFirstSibling();

            _boBaiObj.Add(go);
        }
    }

    void KhoiTaoBien()
    {
        // Index i is not used; the loop only walks one step per seat so that each seat gets a
        // hidden border and a fresh discarded list and taken list.
        int index = 0;
        foreach (var i in Players)
        {
            _borderAvatars[index].SetActive(false);

            _dsBaiDaDanh[index] = new List<GameObject>();
            _dsBaiDaAn[index] = new List<GameObject>();

            index++;
        }
        _isKetThuc = false;
    }

    void ChuyenHetBaiVaoGiua()
    {
        // Reparenting with worldPositionStays false keeps local values, then the zero local
        // position stacks every card on the middle deck's origin.
        foreach (var i in _boBaiObj)
        {
            i.transform.SetParent(_boBaiMiddle.transform, false);
            i.transform.localPosition = Vector3.zero;
            i.transform.SetAsFirstSibling();
        }
    }

    void TimObject()
    {
        _backCards = new GameObject[Players.Length];
        _avatars = new GameObject[Players.Length];
        _borderAvatars = new GameObject[Players.Length];

        int index = 0;
        foreach (var i in Players)
        {
            // Each seat object must have "BackCard" and "Avatar" children, and the avatar must
            // have a "Border" child, or the lookup throws.
            _backCards[index] = i.transform.Find("BackCard").gameObject;
            _avatars[index] = i.transform.Find("Avatar").gameObject;
            _borderAvatars[index] = _avatars[index].transform.Find("Border").gameObject;

            index++;
        }
    }

    public void SetMatchState(MatchState matchState)
    {
        // The stored state is read later by UpDownLaBai and by the click listener AnLaBai adds, so
        // it changes what a click on a hand card does.
        _matchState = matchState;
        switch (matchState)
        {
            case MatchState.ChiaBai:
                _buttonDanh.SetActive(false);
                _buttonChoiLai.SetActive(false);
                break;
            case MatchState.BatDauVan:
                _buttonXepBai.SetActive(true);
                break;
            case MatchState.ChoNguoiKhac:
                _buttonDanh.SetActive(false);

                break;
            case MatchState.ChoBocAn:
                _buttonDanh.SetActive(false);

                break;
            case MatchState.Boc:
                _buttonDanh.SetActive(false);

                break;
            case MatchState.An:
                _buttonDanh.SetActive(false);

                break;
            case MatchState.DanhXong:
                _buttonDanh.SetActive(false);

                break;
            // Danh, Ha and Gui reuse the one button and only change its label; the states that
            // follow them hide it again.
            case MatchState.Danh:
                _buttonDanh.GetComponentInChildren<Text>(true).text = "Đánh";
                _buttonDanh.SetActive(true);

                break;
            case MatchState.Ha:
                _buttonDanh.GetComponentInChildren<Text>(true).text = "Hạ";
                _buttonDanh.SetActive(true);
                _buttonXepBai.SetActive(false);
                break;
            case MatchState.HaXong:
                _buttonDanh.SetActive(false);

                break;
            case MatchState.Gui:
                _buttonDanh.GetComponentInChildren<Text>(true).text = "Gửi";
                _buttonDanh.SetActive(true);

                break;
            case MatchState.KetThuc:
                break;
            default:
                break;
        }
    }

    //Methods
    public void ChiaBai(int indexP, List<int> danhSachBai, Action<int> chonLaBai = null)
    {
        // Seat 0 gets animated dealing plus a click listener on each of its cards; every other
        // seat's cards are jumped straight under that seat's back card with a zero-time tween, so
        // they stay hidden.
        if(indexP == 0)
        {
            StartCoroutine(HienThiChiaBai(danhSachBai));

            for (int i = 0; i < danhSachBai.Count; i++)
            {
                // laBai is declared inside the loop, so each listener captures its own card number
                // rather than the last one.
                int laBai = danhSachBai[i];
                _boBaiObj[laBai].GetComponent<Button>().onClick.AddListener(() => UpDownLaBai(chonLaBai, laBai));
            }
        }
        else
        {
            for (int i = 0; i < danhSachBai.Count; i++)
            {
                int laBai = danhSachBai[i];

                _boBaiObj[laBai].transform.SetParent(Players[indexP].transform);
                _boBaiObj[laBai].transform.SetAsFirstSibling();

                _matBaiVoHinh.transform.SetParent(Players[indexP].transform);
                _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition;

                iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, 0);
            }
        }
    }

    void UpDownLaBai(Action<int> chonLaBai, int laBai)
    {
        Debug.Log("Click quan bai: " + AILab.Card.GetName(laBai));

        // In the Ha and Gui states a click toggles the card in the matching selection list and the
        // callback is not invoked; in every other state it raises or lowers the single selected
        // card and then reports it through chonLaBai.
        switch (_matchState)
        {
            case MatchState.Ha:
                ChonDsPhom(laBai);
                return;
            case MatchState.Gui:
                ChonDsGuiBai(laBai);
                return;
        }

        ChonLaBaiLenXuong(laBai);
        chonLaBai(laBai);
    }

    /// <summary>
    /// Deals in rounds: for each card position i every seat takes a turn, one sound and one
    /// ThoiGianChiaBai wait per turn, even when nothing moves.
    /// </summary>
    IEnumerator HienThiChiaBai(List<int> danhSachBai)
    {
        _backCards[0].SetActive(false);

        for (int i = 0; i < danhSachBai.Count; i++)
        {
            for (int indexP = 0; indexP < Players.Length; indexP++)
            {
                Vector3 v = Vector3.zero;
                int laBai = danhSachBai[i];

                // Seat 0's card goes to slot i of a row starting at its back card: x = 20 + i *
                // size.x * 1.2, so with size.x = 60 slot 3 sits at 236.
                if (indexP == 0)
                {
                    v = new Vector3(20 + i * (size.x) * 1.2f, 0, 0);

                    _boBaiObj[laBai].transform.SetParent(Players[indexP].transform);
                    _baiDaChon = null;
                    _boBaiObj[laBai].transform.localScale = Vector2.one * 2.5f;
                    _boBaiObj[laBai].transform.SetAsLastSibling();

                    _matBaiVoHinh.transform.SetParent(Players[indexP].transform);
                    _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + v;

                    iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);

                    _soBaiConLai--;
                    RefreshSoBaiConLai();
                }
                else
                {
                    // Other seats only get the face-down animation for their first nine turns, so
                    // in a ten-card deal seat 0 alone gets a tenth card.
                    if (i < 9)
                    {
                        _tempMatBai.transform.localPosition = Vector3.zero;
                        _tempMatBai.GetComponent<Image>().enabled = true;
                        iTween.MoveTo(_tempMatBai, _backCards[indexP].transform.position, Const.ThoiGianPhatBai);

                        _soBaiConLai--;
                        RefreshSoBaiConLai();
                    }
                }

                Manager.Audio.Instance.PlaySoundDiv();
                yield return new WaitForSeconds(Const.ThoiGianChiaBai);
            }
        }
        // The counter ends the same either way with four seats: ten cards give 10 + 3 * 9 = 37
        // decrements, and nine cards give 9 * 4 = 36 plus this one, also 37, leaving 15 of 52.
        if (danhSachBai.Count < 10)
        {
            _soBaiConLai--;
            RefreshSoBaiConLai();
        }
    }

    public void ChonLaBaiLenXuong(int laBai)
    {
        Audio.Instance.PlayAudio("Click");

        float yPosPlayer = Players[0].transform.position.y;

        // Finishes any running tween first, so the position read below is the card's final resting
        // place and not a midway point.
        ForceCompleteTween(_boBaiObj[laBai]);

        // Clicking the raised card again lowers it to seat 0's y and clears the tint; clicking
        // another card lowers the old one first, so at most one card stays raised.
        if (_baiDaChon == _boBaiObj[laBai])
        {
            Vector3 v = _baiDaChon.transform.position;

            _baiDaChon.transform.position = new Vector3(v.x, yPosPlayer, v.z);
            _baiDaChon.GetComponentInChildren<Image>().color = Color.white;
            _baiDaChon = null;
        }
        else
        {
            if (_baiDaChon != null)
            {
                Vector3 v = _baiDaChon.transform.position;
                _baiDaChon.transform.position = new Vector3(v.x, yPosPlayer, v.z);
                _baiDaChon.GetComponentInChildren<Image>().color = Color.white;
            }

            _baiDaChon = _boBaiObj[laBai];

            // A zero-time MoveAdd lifts the card by Const.UpDownLaBai at once.
            iTween.MoveAdd(_baiDaChon, new Vector3(0, Const.UpDownLaBai, 0), 0);

            _baiDaChon.GetComponentInChildren<Image>().color = Const.BoiDenLaBai_Nhat;
        }
    }

    /// <summary>
    /// Turns a seat's remaining hand face up, laid out by seat position, and then hides that seat's
    /// back card.
    /// </summary>
    public void HienThiBaiConLai(int indexP, ReadOnlyCollection<int> danhSachBai)
    {
        for (int i = 0; i < danhSachBai.Count; i++)
        {
            Vector3 v = Vector3.zero;
            if (indexP == 0)
            {
                v = new Vector3(20 + i * (size.x) * 1.2f, 0, 0);
            }
            else if (indexP == 2)
            {
                // Seat 2 fills leftward so its last card sits on the back card: with 3 cards and
                // size.x = 60 the offsets are -100, -50 and 0.
                v = new Vector3((-danhSachBai.Count + i + 1) * size.x / 1.2f, 0, 0);
            }
            else
            {
                // The other seats get a vertical column centred on the back card: with 3 cards and
                // size.y = 90 the offsets are -90 + (3 - i) * 60, giving 90, 30 and -30.
                v = new Vector3(0, -size.y * danhSachBai.Count / 3 + (danhSachBai.Count - i) * size.y / 1.5f, 0);
            }

            int laBai = danhSachBai[i];

            _boBaiObj[laBai].transform.SetParent(Players[indexP].transform);
            if (indexP == 0)
            {
                _boBaiObj[laBai].GetComponentInChildren<Image>().color = Color.white;
                _boBaiObj[laBai].transform.localScale = Vector2.one * 2.5f;
                _baiDaChon = null;
            }
            else
            {
                _boBaiObj[laBai].transform.localScale = Vector2.one * 2;
            }
            _boBaiObj[laBai].transform.SetAsLastSibling();

            _matBaiVoHinh.transform.SetParent(Players[indexP].transform);
            _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + v;

            iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);
        }
        _backCards[indexP].SetActive(false);
    }

    /// <summary>
    /// Lights only the given seat's avatar border and switches off the rest.
    /// </summary>
    public void SetBorderDenLuot(int indexP)
    {
        for (int j = 0; j < _borderAvatars.Length; j++)
        {
            _borderAvatars[j].SetActive(false);
        }

        _borderAvatars[indexP].SetActive(true);
    }

    public void HienBanTay(int indexPlayer, int laBai, Action anBai = null)
    {
        GameObject parentBan;

        Vector3 scaleTay;
        float yBan;
        // laBai == -1 places the hand marker on the middle deck at full scale; any other value
        // places a half-size one on that card and makes the card clickable for taking.
        if (laBai == -1)
        {
            parentBan = _boBaiMiddle;
            scaleTay = Vector3.one;
            yBan = -size.y / 2;
        }
        else
        {
            parentBan = _boBaiObj[laBai];
            scaleTay = Vector3.one / 2;
            yBan = -size.y / 4;

            _laBaiAn = parentBan;
            // XoaHetBanTay removes this listener when the offer ends.
            _laBaiAn.GetComponent<Button>().onClick.AddListener(() => anBai());
        }

        // Each created hand is remembered so XoaHetBanTay can destroy all of them.
        GameObject ban = Instantiate(Resources.Load<GameObject>("Prefab/HandAnimate"), parentBan.transform);
        ban.transform.localPosition = new Vector3(0, yBan, 0);
        ban.transform.localScale = scaleTay;
        _danhSachBanTay.Add(ban);
    }

    public void XoaHetBanTay()
    {
        for (int i = 0; i < _danhSachBanTay.Count; i++)
        {
            Destroy(_danhSachBanTay[i]);
        }
        _danhSachBanTay.Clear();
        if (_laBaiAn != null)
        {
            // RemoveAllListeners clears every runtime listener on that card, not only the take
            // action added in HienBanTay.
            _laBaiAn.GetComponent<Button>().onClick.RemoveAllListeners();
            _laBaiAn = null;
        }
    }

    /// <summary>
    /// Draws a card for a seat; soLaBai is the seat-0 hand size after the draw, so a 10-card hand
    /// puts the new card in slot 9 at x = 20 + 9 * size.x * 1.2.
    /// </summary>
    public void DiChuyenLaBai(int indexP, int laBai, int soLaBai = 0, Action<int> chonLaBai = null)
    {
        _boBaiObj[laBai].transform.SetParent(Players[indexP].transform, true);

        if (indexP != 0)
        {
            _tempMatBai.transform.localPosition = Vector3.zero;
            _tempMatBai.GetComponent<Image>().enabled = true;

            // For other seats the real card is placed under the back card at once and put behind
            // its siblings, while only _tempMatBai is seen moving.
            _boBaiObj[laBai].transform.localPosition = _backCards[indexP].transform.localPosition;
            _boBaiObj[laBai].transform.localScale = Vector2.one * 2;

            _boBaiObj[laBai].transform.SetAsFirstSibling();

            iTween.MoveTo(_tempMatBai, _backCards[indexP].transform.position, Const.ThoiGianPhatBai);
        }
        else
        {
            _matBaiVoHinh.transform.SetParent(Players[indexP].transform, true);
            Vector3 v = new Vector3(20 + (soLaBai - 1) * (size.x) * 1.2f, 0, 0);
            _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + v;

            _boBaiObj[laBai].transform.localScale = Vector2.one * 2.5f;
            _boBaiObj[laBai].transform.SetAsLastSibling();

            // Drawn cards in seat 0 get the same click dispatch as dealt ones.
            _boBaiObj[laBai].GetComponent<Button>().onClick.AddListener(() => UpDownLaBai(chonLaBai, laBai));

            iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);
        }

        _soBaiConLai--;
        RefreshSoBaiConLai();

        Manager.Audio.Instance.PlaySoundClick();
    }

    /// <summary>
    /// Takes a card into a seat's hand: the Gradient marks it as taken, and it leaves whichever
    /// discarded pile holds it and joins the seat's taken list.
    /// </summary>
    public void AnLaBai(int indexP, int laBai, int soBaiNguoiChoi = 0)
    {
        _boBaiObj[laBai].GetComponent<UnityEngine.UI.Gradient>().enabled = true;
        _boBaiObj[laBai].transform.SetParent(Players[indexP].transform, true);
        _boBaiObj[laBai].transform.SetAsLastSibling();

        // Read before the card is added at the end, so it is the number of cards taken before this
        // one.
        int soBaiDaAn = _dsBaiDaAn[indexP].Count;

        Vector3 pos = Vector3.zero;
        _boBaiObj[laBai].transform.localScale = Vector2.one * 2;
        _boBaiObj[laBai].GetComponent<Image>().color = Color.white;

        switch (indexP)
        {
            case 0:
                _boBaiObj[laBai].transform.localScale = Vector2.one * 2.5f;
                pos = new Vector3(20 + (soBaiNguoiChoi - 1) * (size.x) * 1.2f, 0, 0);
                _matBaiVoHinh.transform.SetParent(Players[indexP].transform, true);
                _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + pos;

                iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);
                // The taken card's old listeners are replaced; outside the Ha state a click on a
                // card in seat 0's taken list only shows a notice, so taken cards can be picked
                // only while laying down.
                _boBaiObj[laBai].GetComponent<Button>().onClick.RemoveAllListeners();
                _boBaiObj[laBai].GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (_matchState != MatchState.Ha)
                    {
                        if (_dsBaiDaAn[0].Contains(_boBaiObj[laBai]))
                        {
                            NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_BaiDaAn);
                            return;
                        }
                    }
                    UpDownLaBai(null, laBai);
                });
                break;
            case 1:
            case 3:
                if (soBaiDaAn > 0)
                {
                    // Seats 1 and 3 stack downward, each new card drawn above the previous one:
                    // with size.x = 60 and 100 pixels per unit the first taken card sits 0.4 world
                    // units below the back card and the second 0.8.
                    _boBaiObj[laBai].transform.SetSiblingIndex(_dsBaiDaAn[indexP][soBaiDaAn - 1].transform.GetSiblingIndex() + 1);
                }
                pos = new Vector3(0, (-size.x / 1.5f * (_dsBaiDaAn[indexP].Count + 1) / _spriteLaBai.pixelsPerUnit), 0);
                iTween.MoveTo(_boBaiObj[laBai], _backCards[indexP].transform.position + pos, Const.ThoiGianPhatBai);
                break;
            case 2:
                if (soBaiDaAn > 0)
                {
                    // Seat 2 runs leftward by size.x / 2 per card, and the sibling index one below
                    // the previous card draws each new card behind the earlier ones.
                    _boBaiObj[laBai].transform.SetSiblingIndex(_dsBaiDaAn[indexP][soBaiDaAn - 1].transform.GetSiblingIndex() - 1);
                }
                pos = new Vector3((-size.x / 2 * (_dsBaiDaAn[indexP].Count + 1) / _spriteLaBai.pixelsPerUnit), 0, 0);
                iTween.MoveTo(_boBaiObj[laBai], _backCards[indexP].transform.position + pos, Const.ThoiGianPhatBai);
                break;
        }

        // Uses _dsBaiDaDanh.Count as an index bound, which relies on the keys being 0 to seat
        // count - 1 as KhoiTaoBien sets them.
        for (int i = 0; i < _dsBaiDaDanh.Count; i++)
        {
            if (_dsBaiDaDanh[i].Contains(_boBaiObj[laBai]))
            {
                _dsBaiDaDanh[i].Remove(_boBaiObj[laBai]);
                break;
            }
        }

        _dsBaiDaAn[indexP].Add(_boBaiObj[laBai]);

        Audio.Instance.PlayAudio("Click4");
    }

    /// <summary>
    /// soLaHited is this discard's 1-based position in the seat's row: with size.x = 60 and 100
    /// pixels per unit the third card lands 0.6 world units right of the discard spot.
    /// </summary>
    public void DanhBai(int indexP, int laBai, int soLaHited)
    {
        _boBaiObj[laBai].GetComponentInChildren<Image>().color = Color.white;
        // The card moves under the discard spot's parent, keeping its world position so the tween
        // starts from where the card was.
        _boBaiObj[laBai].transform.SetParent(_viTriDanh[indexP].transform.parent, true);
        _boBaiObj[laBai].transform.localScale = Vector2.one * 2;
        // Discarded cards lose their click listeners, so they no longer respond to seat 0's
        // selection.
        _boBaiObj[laBai].GetComponent<Button>().onClick.RemoveAllListeners();

        int soBaiDaDanh = _dsBaiDaDanh[indexP].Count;
        if (soBaiDaDanh > 0)
        {
            // Placing the card right after the last discard draws it on top of the row.
            _boBaiObj[laBai].transform.SetSiblingIndex(_dsBaiDaDanh[indexP][soBaiDaDanh - 1].transform.GetSiblingIndex() + 1);
        }

        if (indexP == 0)
        {
            _baiDaChon = null;
        }
        Vector3 pos = new Vector3(size.x / 2 * (soLaHited - 1) / _spriteLaBai.pixelsPerUnit, 0, 0);
        iTween.MoveTo(_boBaiObj[laBai], _viTriDanh[indexP].transform.position + pos, Const.ThoiGianPhatBai);

        _dsBaiDaDanh[indexP].Add(_boBaiObj[laBai]);

        Audio.Instance.PlaySoundHitCard();
    }

    /// <summary>
    /// Lays out a seat's discarded row again in danhSach order: missing cards are added to the list
    /// without duplicating, and card i moves to i * size.x / 2 pixels, divided by pixelsPerUnit,
    /// right of the discard spot.
    /// </summary>
    public void XepLaiBaiDaDanh(int indexP, List<int> danhSach)
    {
        for (int i = 0; i < danhSach.Count; i++)
        {
            int laBai = danhSach[i];
            if (!_dsBaiDaDanh[indexP].Contains(_boBaiObj[laBai]))
            {
                _dsBaiDaDanh[indexP].Add(_boBaiObj[laBai]);
            }
            if (i > 0)
            {
                // Each card goes just after the one before it in danhSach.
                _boBaiObj[laBai].transform.SetSiblingIndex(_boBaiObj[danhSach[i - 1]].transform.GetSiblingIndex() + 1);
            }

            Vector3 pos = new Vector3(size.x / 2 * (i) / _spriteLaBai.pixelsPerUnit, 0, 0);
            iTween.MoveTo(_boBaiObj[laBai], _viTriDanh[indexP].transform.position + pos, Const.ThoiGianPhatBai);
        }
    }

    public void ChuyenBai(int indexNguoiGui, int indexNguoiNhan, int laBai, int soLaHited)
    {
        // Moves a discarded card from one seat's pile to another's; the sibling index is read
        // before the add so it refers to the receiver's previous last card.
        int soBaiDaDanh = _dsBaiDaDanh[indexNguoiNhan].Count;
        if (soBaiDaDanh > 0)
        {
            _boBaiObj[laBai].transform.SetSiblingIndex(_dsBaiDaDanh[indexNguoiNhan][soBaiDaDanh - 1].transform.GetSiblingIndex() + 1);
        }

        _dsBaiDaDanh[indexNguoiNhan].Add(_boBaiObj[laBai]);
        _dsBaiDaDanh[indexNguoiGui].Remove(_boBaiObj[laBai]);

        Vector3 pos = new Vector3(size.x / 2 * (soLaHited - 1) / _spriteLaBai.pixelsPerUnit, 0, 0);
        iTween.MoveTo(_boBaiObj[laBai], _viTriDanh[indexNguoiNhan].transform.position + pos, Const.ThoiGianPhatBai);
    }

    /// <summary>
    /// Returns the live list that GoiYGuiBai and ChonDsGuiBai change, so callers see later toggles
    /// too.
    /// </summary>
    public List<int> DsGuiBaiNguoiChoi
    {
        get { return _dsBaiGui; }
    }

    /// <summary>
    /// Replaces the adding selection with the given suggestions and raises and tints each suggested
    /// card.
    /// </summary>
    public void GoiYGuiBai(List<int> dsGoiY)
    {
        _dsBaiGui.Clear();
        _dsBaiGui.AddRange(dsGoiY);

        foreach (var i in dsGoiY)
        {
            ForceCompleteTween(_boBaiObj[i]);

            iTween.MoveAdd(_boBaiObj[i], new Vector3(0, Const.UpDownLaBai, 0), 0);

            _boBaiObj[i].GetComponentInChildren<Image>().color = Const.BoiDenLaBai_Nhat;
        }
    }

    /// <summary>
    /// Toggles a card in the adding selection: removing drops it back to seat 0's y untinted, while
    /// adding tints it and lifts it by Const.UpDownLaBai.
    /// </summary>
    public void ChonDsGuiBai(int laBai)
    {
        Audio.Instance.PlayAudio("Click");
        ForceCompleteTween(_boBaiObj[laBai]);

        float yPosPlayer = Players[0].transform.position.y;
        if (_dsBaiGui.Contains(laBai))
        {
            _dsBaiGui.Remove(laBai);
            Vector3 v = _boBaiObj[laBai].transform.position;

            _boBaiObj[laBai].transform.position = new Vector3(v.x, yPosPlayer, v.z);
            _boBaiObj[laBai].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            _dsBaiGui.Add(laBai);

            _boBaiObj[laBai].GetComponentInChildren<Image>().color = Const.BoiDenLaBai_Nhat;
            iTween.MoveAdd(_boBaiObj[laBai], new Vector3(0, Const.UpDownLaBai, 0), 0);
        }
    }

    /// <summary>
    /// Cards added to another seat's melds use the same per-row placement as laying down, at the
    /// receiving seat's laying-down spot.
    /// </summary>
    public void GuiBai(int indexNguoiNhan, Dictionary<int, List<int>> danhSachPhom)
    {
        HaPhomLaBai(indexNguoiNhan, danhSachPhom);

        Audio.Instance.PlayAudio("Click4");
    }

    /// <summary>
    /// Returns the live selection list that GoiYHaPhom and ChonDsPhom change.
    /// </summary>
    public List<int> DsBaiHaNguoiChoi
    {
        get
        {
            return _dsBaiHa;
        }
    }

    /// <summary>
    /// Flattens every suggested meld into one selection in key enumeration order; a card found in
    /// two melds is added and raised twice.
    /// </summary>
    public void GoiYHaPhom(Dictionary<int, List<int>> dsGoiY)
    {
        _dsBaiHa.Clear();
        foreach (var i in dsGoiY.Keys)
        {
            _dsBaiHa.AddRange(dsGoiY[i]);
        }

        foreach (var i in _dsBaiHa)
        {
            ForceCompleteTween(_boBaiObj[i]);

            iTween.MoveAdd(_boBaiObj[i], new Vector3(0, Const.UpDownLaBai, 0), 0);

            _boBaiObj[i].GetComponentInChildren<Image>().color = Const.BoiDenLaBai_Nhat;
        }
    }
    /// <summary>
    /// Same toggle as ChonDsGuiBai, applied to the laying-down selection.
    /// </summary>
    public void ChonDsPhom(int laBai)
    {
        Audio.Instance.PlayAudio("Click");
        ForceCompleteTween(_boBaiObj[laBai]);

        float yPosPlayer = Players[0].transform.position.y;

        if (_dsBaiHa.Contains(laBai))
        {
            _dsBaiHa.Remove(laBai);

            Vector3 v = _boBaiObj[laBai].transform.position;

            _boBaiObj[laBai].transform.position = new Vector3(v.x, yPosPlayer, v.z);
            _boBaiObj[laBai].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            _dsBaiHa.Add(laBai);

            _boBaiObj[laBai].GetComponentInChildren<Image>().color = Const.BoiDenLaBai_Nhat;
            iTween.MoveAdd(_boBaiObj[laBai], new Vector3(0, Const.UpDownLaBai, 0), 0);
        }
    }

    /// <summary>
    /// Darkens the seat's discards first; with no melds the seat only gets a floating text on its
    /// avatar, kept in _listTextParticle so SetupObjEnd removes it at round end.
    /// </summary>
    public void HaPhom(int indexP, Dictionary<int, List<int>> DanhSachPhomHa)
    {
        Debug.LogWarning("sssss");
        BoiDenBaiDaDanh(indexP);

        if (DanhSachPhomHa == null || DanhSachPhomHa.Count == 0)
        {
            GameObject t = Instantiate(Resources.Load<GameObject>("Texts/MoneyDecrease"), _avatars[indexP].transform, false);
            t.GetComponent<Text>().text = "MÓM";

            t.GetComponent<Canvas>().overrideSorting = true;
            t.GetComponent<Canvas>().sortingLayerName = "UI";
            t.GetComponent<Canvas>().sortingOrder = 1;

            _listTextParticle.Add(t);
            Audio.Instance.PlayAudio("Aww");
        }
        else
        {
            HaPhomLaBai(indexP, DanhSachPhomHa);
            Audio.Instance.PlayAudio("Star");
        }
    }

    void HaPhomLaBai(int indexP, Dictionary<int, List<int>> DanhSachPhomHa)
    {
        // Reads melds by key i for i from 0 to Count - 1, so the dictionary's keys must run
        // exactly 0 to Count - 1.
        for (int i = 0; i < DanhSachPhomHa.Count; i++)
        {
            List<int> ListPhom = DanhSachPhomHa[i];

            int countPos = 1;
            foreach (var laBai in ListPhom)
            {
                Debug.Log("Ha quan x: " + AILab.Card.GetName(laBai));

                //trả cho game các bài đã ha cho ng chơi đó
                _boBaiObj[laBai].transform.SetParent(_viTriDanh[indexP].transform.parent, true);
                _boBaiObj[laBai].transform.localScale = Vector2.one * 2;
                _boBaiObj[laBai].GetComponent<Image>().color = Color.white;

                // Meld i is row i and countPos its 1-based column: with size.x = 60 and 100 pixels
                // per unit, the third card of the second meld sits at x 0.6, y -0.4 world units
                // from the laying-down spot.
                Vector3 pos = new Vector3(size.x / 2 * (countPos - 1) / _spriteLaBai.pixelsPerUnit, -size.x / 1.5f * (i) / _spriteLaBai.pixelsPerUnit, 0);
                _boBaiObj[laBai].transform.SetAsLastSibling();

                //remove all để ko thể click đc

                _boBaiObj[laBai].GetComponent<Button>().onClick.RemoveAllListeners();

                // Listeners are removed above, so laid-down cards cannot be clicked.
                iTween.MoveTo(_boBaiObj[laBai], _viTriHa[indexP].transform.position + pos, Const.ThoiGianPhatBai);
                countPos++;
            }
        }
    }

    void XoaAllTextVaParticle()
    {
        for (int i = 0; i < _listTextParticle.Count; i++)
        {
            Destroy(_listTextParticle[i]);
        }
        _listTextParticle.Clear();
    }

    void XoaAllTextMoney()
    {
        for (int i = 0; i < _listTextMoney.Count; i++)
        {
            Destroy(_listTextMoney[i]);
        }
        _listTextMoney.Clear();
    }

    /// <summary>
    /// Shows each seat's money change above its avatar, replacing the previous set of money texts;
    /// the values are read as seat indexes 0 to 3.
    /// </summary>
    public void ThayDoiXu(ReadOnlyCollection<ObscuredLong> soTienThayDoi)
    {
        GameObject prefabGiam = Resources.Load<GameObject>("Texts/MoneyDecrease");
        GameObject prefabTang = Resources.Load<GameObject>("Texts/MoneyIncrease");

        XoaAllTextMoney();

        for (int i = 0; i < soTienThayDoi.Count; i++)
        {
            // During play zero changes are skipped; at round end every seat shows its value, and a
            // zero uses the decrease prefab with no sign.
            if (soTienThayDoi[i] != 0 || _isKetThuc)
            {
                GameObject t;
                string dau = "";
                if (soTienThayDoi[i] > 0)
                {
                    t = Instantiate(prefabTang, _avatars[i].transform, false);
                    dau = "+";
                }
                else
                {
                    t = Instantiate(prefabGiam, _avatars[i].transform, false);
                }
                t.GetComponent<Text>().text = dau + soTienThayDoi[i].ToString("N0");
                // At round end, when seat 0 won exactly twice what the other three lost, the
                // amount is shown halved with a x2 mark: losses of -100, -200 and -300 with a gain
                // of 1200 show "+600x2".
                if (i == 0 && _isKetThuc && soTienThayDoi[0] > 0 && soTienThayDoi[0] == -(soTienThayDoi[1] + soTienThayDoi[2] + soTienThayDoi[3]) * 2)
                {
                    t.GetComponent<Text>().text = dau + ((long)soTienThayDoi[i] / 2).ToString("N0") + "x2";
                }

                t.GetComponent<Canvas>().overrideSorting = true;
                t.GetComponent<Canvas>().sortingLayerName = "UI";
                t.GetComponent<Canvas>().sortingOrder = 1;

                // A zero-time MoveTo snaps the text onto the seat's money position.
                iTween.MoveTo(t, _viTriTien[i].transform.position, 0);

                // Texts shown during play expire after Const.TimeChangeXu; at round end they stay
                // until XoaAllTextMoney runs.
                if (!_isKetThuc)
                {
                    Destroy(t, Const.TimeChangeXu);
                }

                _listTextMoney.Add(t);
            }
        }

        // Only seat 0's change picks the sound: during play a loss plays one sound and zero or a
        // gain another, while at round end loss, gain and zero each have their own.
        if (!_isKetThuc)
        {
            if (soTienThayDoi[0] < 0)
            {
                Audio.Instance.PlayAudio("Aww");
            }
            else
            {
                Audio.Instance.PlayAudio("Clap");
            }
        }
        else
        {
            if (soTienThayDoi[0] < 0)
            {
                Audio.Instance.PlayAudio("Lose");
            }
            else if (soTienThayDoi[0] > 0)
            {
                Audio.Instance.PlayAudio("Win");
            }
            else
            {
                Audio.Instance.PlayAudio("GoodResult");
            }
        }
    }

    /// <summary>
    /// Shows a short-lived text on the seat's avatar; it is not tracked and only goes away on its
    /// own timer.
    /// </summary>
    public void TaiLuot(int indexP)
    {
        GameObject t = Instantiate(Resources.Load<GameObject>("Texts/MoneyIncrease"), _avatars[indexP].transform, false);
        t.GetComponent<Text>().text = "Tái lượt";
        t.GetComponent<Text>().resizeTextForBestFit = true;
        t.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Wrap;

        t.GetComponent<Canvas>().overrideSorting = true;
        t.GetComponent<Canvas>().sortingLayerName = "UI";
        t.GetComponent<Canvas>().sortingOrder = 1;

        Destroy(t, Const.TimeChangeXu);
        Audio.Instance.PlayAudio("Ding");
    }

    public void KetThuc(KieuKetThuc kieuKT, ReadOnlyCollection<ObscuredLong> soTienThayDoi, Dictionary<int, int> dsXepHang)
    {
        // Setting the flag first makes money texts shown after this point stay on screen;
        // SetupObjEnd then hides the deck and buttons and clears earlier texts and particles.
        _isKetThuc = true;
        SetupObjEnd();

        GameObject particleLose = Resources.Load<GameObject>("Particles/FlareLose");
        GameObject textLose = Resources.Load<GameObject>("Texts/MoneyDecrease");

        GameObject particleWin = Resources.Load<GameObject>("Particles/FlareWin");
        GameObject textWin = Resources.Load<GameObject>("Texts/MoneyIncrease");

        // Reads rank by key i, so dsXepHang needs keys 0 to Count - 1; each value picks the label,
        // and only 0, 10 and 1 get the win particle and increase-text prefab.
        for (int i = 0; i < dsXepHang.Count; i++)
        {
            BoiDenBaiDaDanh(i);

            Debug.Log("Xep hang nguoi choi: " + i + ":" + dsXepHang[i]);
            GameObject particle;
            GameObject text;

            switch (dsXepHang[i])
            {
                case 0:
                    particle = Instantiate(particleWin, _avatars[i].transform, false);
                    text = Instantiate(textWin, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "Ù";
                    break;
                case 10:
                    particle = Instantiate(particleWin, _avatars[i].transform, false);
                    text = Instantiate(textWin, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "Ù TRÒN";
                    break;
                case 1:
                    particle = Instantiate(particleWin, _avatars[i].transform, false);
                    text = Instantiate(textWin, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "NHẤT";
                    break;
                case 2:
                    particle = Instantiate(particleLose, _avatars[i].transform, false);
                    text = Instantiate(textLose, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "NHÌ";
                    break;
                case 3:
                    particle = Instantiate(particleLose, _avatars[i].transform, false);
                    text = Instantiate(textLose, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "BA";
                    break;
                case 5:
                    particle = Instantiate(particleLose, _avatars[i].transform, false);
                    text = Instantiate(textLose, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "MÓM";
                    break;
                case -1:
                    particle = Instantiate(particleLose, _avatars[i].transform, false);
                    text = Instantiate(textLose, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "ĐỀN BÀI";
                    break;
                default:
                    particle = Instantiate(particleLose, _avatars[i].transform, false);
                    text = Instantiate(textLose, _avatars[i].transform, false);
                    text.GetComponent<Text>().text = "BÉT";
                    break;
            }
            text.GetComponent<Text>().resizeTextForBestFit = true;
            text.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Wrap;

            text.GetComponent<Canvas>().overrideSorting = true;
            text.GetComponent<Canvas>().sortingLayerName = "UI";
            text.GetComponent<Canvas>().sortingOrder = 1;

            // Both objects are tracked so the next SetupObjEnd destroys them.
            _listTextParticle.Add(particle);
            _listTextParticle.Add(text);
        }
        StartCoroutine(ShowVideoKetThuc(soTienThayDoi));
    }

    /// <summary>
    /// Runs the end-of-round sequence after Const.ThoiGianChoAI: a promotion offer chosen by seat
    /// 0's result, a money refresh, an interstitial ad when no promotion showed, level-up handling,
    /// then the round summary and the replay button.
    /// </summary>
    IEnumerator ShowVideoKetThuc(ReadOnlyCollection<ObscuredLong> soTienThayDoi)
    {
        yield return new WaitForSeconds(Const.ThoiGianChoAI);


        bool showedVideo = false;
        // A zero result for seat 0 skips both promotion offers, so showedVideo stays false and the
        // interstitial path runs.
        if (soTienThayDoi[0] > 0)
        {
            if (_videoPromoteManager.ShowEndGamePromoteWin())
            {
                showedVideo = true;
                // The coroutine waits until the prompt is closed and any video it started has finished.
                yield return new WaitUntil(() => VideoPromoteManager.isDone && VideoPromoteManager.isFillingDone);
            }
        }
        else if (soTienThayDoi[0] < 0)
        {
            if (_videoPromoteManager.ShowEndGamePromoteLose())
            {
                showedVideo = true;
                yield return new WaitUntil(() => VideoPromoteManager.isDone && VideoPromoteManager.isFillingDone);
            }
        }

        yield return new WaitForSeconds(0.5f);
        // Coins are only refreshed here when the promotion did not give a reward.
        if (!VideoPromoteManager.IsRewarded)
        {
            _context.UpdateXu();
        }

        // The loading notice is shown for two seconds before the interstitial and is removed right
        // after ShowInterstitial is called; HienThiTrungGian is set on this path.
        if (!showedVideo)
        {
            NotiBoard.OpenLoading("Xin vui lòng chờ giây lát...", null);
            yield return new WaitForSeconds(2);
            AdMobManager.Instance.ShowInterstitial();
            HienThiTrungGian = true;
            NotiBoard.DestroyNoti();
        }

        LevelManager.XuLyLevelUp(() =>
                                {
                                    _context.TaoBanChoiMoi();
                                },
                                () =>
                                {
                                    Instantiate(Resources.Load("Particles/Levelup"));
                                },
                                null);

        // The summary and replay button come one second after level-up handling starts.
        yield return new WaitForSeconds(1);
        _context.TongKetVanBai(soTienThayDoi[0], showedVideo);
        _buttonChoiLai.SetActive(true);
    }

    public void ShowEmotion(int index, Sprite myEmotionSprite)
    {
        // A non-null sprite marks the seat's emotion as still showing, so a new one is ignored
        // until ShowEmotionCoroutine clears it.
        if (_emotionImages[index].sprite == null)
        {
            StartCoroutine(ShowEmotionCoroutine(index, myEmotionSprite));
        }
    }

    /// <summary>
    /// Shows the emotion on top of its siblings for Const.ThoiGianEmotion seconds, then clears the
    /// sprite, which also frees the seat for the next emotion.
    /// </summary>
    IEnumerator ShowEmotionCoroutine(int index, Sprite myEmotionSprite)
    {
        _emotionImages[index].transform.SetAsLastSibling();
        _emotionImages[index].sprite = myEmotionSprite;
        _emotionImages[index].gameObject.SetActive(true);

        yield return new WaitForSeconds(Const.ThoiGianEmotion);

        _emotionImages[index].sprite = null;
        _emotionImages[index].gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts playing the clips in order for the seat, unless that seat is already speaking or the
    /// voice switch is off.
    /// </summary>
    public void PlayVoice(int index, AudioClip[] audio)
    {
        StartCoroutine(PlayVoiceCoroutine(index, audio));
    }

    /// <summary>
    /// Same as the other overload, but starts only after timeWait seconds; the busy check happens
    /// when the delay ends.
    /// </summary>
    public void PlayVoice(int index, AudioClip[] audio, float timeWait)
    {
        StartCoroutine(PlayVoiceCoroutine(index, audio, timeWait));
    }

    IEnumerator PlayVoiceCoroutine(int index, AudioClip[] audio)
    {
        // A seat already speaking, or the "giong_noi" switch being off, drops the request instead
        // of queueing it.
        if (_nguoiChoiDangNoi[index] || !Switcher.Get("giong_noi"))
            yield break;
        _nguoiChoiDangNoi[index] = true;

        // Yielding a bool value resumes the coroutine on the next frame.
        yield return !_voiceSources.isPlaying;
        foreach (var c in audio)
        {
            _voiceSources.PlayOneShot(c);
            // Each clip is given its full length before the next one starts, and the busy flag is
            // cleared after the last one.
            yield return new WaitForSeconds(c.length);
        }
        _nguoiChoiDangNoi[index] = false;
    }

    IEnumerator PlayVoiceCoroutine(int index, AudioClip[] audio, float timeWait)
    {
        yield return !_voiceSources.isPlaying;
        yield return new WaitForSeconds(timeWait);
        StartCoroutine(PlayVoiceCoroutine(index, audio));
    }

    public void OpenThemXu()
    {
        _popupThemXU.SetActive(true);
    }

    /// <summary>
    /// Updates the counter text; at zero or below the middle deck is hidden.
    /// </summary>
    void RefreshSoBaiConLai()
    {
        _numberCardLeft.text = _soBaiConLai.ToString();
        if (_soBaiConLai <= 0)
        {
            _boBaiMiddle.SetActive(false);
        }
    }

    /// <summary>
    /// Tints every card in the seat's discarded list with Const.BoiDenLaBai_Dam.
    /// </summary>
    void BoiDenBaiDaDanh(int indexP)
    {
        foreach (var baiDanh in _dsBaiDaDanh[indexP])
        {
            baiDanh.GetComponent<Image>().color = Const.BoiDenLaBai_Dam;
        }
    }

    void SetupObjBegin()
    {
        _boBaiMiddle.SetActive(true);
        _tempMatBai.SetActive(true);

        _popupThemXU.SetActive(false);
    }

    /// <summary>
    /// Clears the raised card and hides the play buttons, then destroys tracked texts and particles
    /// from the round.
    /// </summary>
    void SetupObjEnd()
    {
        _boBaiMiddle.SetActive(false);
        _tempMatBai.SetActive(false);

        _baiDaChon = null;
        _buttonDanh.SetActive(false);
        _buttonXepBai.SetActive(false);

        XoaAllTextVaParticle();
    }

    /// <summary>
    /// Sets the card's running iTween to zero duration and runs its Update at once, so the card is
    /// moved to its tween target within this call; cards with no tween are left alone.
    /// </summary>
    public void ForceCompleteTween(GameObject laBai)
    {
        iTween tween = laBai.GetComponent<iTween>();
        if (tween != null)
        {
            tween.time = 0;
            tween.SendMessage("Update");
        }
    }
}
