/*
 * Card-dealing minigame: the player swipes from the centre deck toward the seat whose turn it is.
 * Each accepted swipe flies a card to that seat, plays a sound and moves to the next of four
 * seats, until 52 cards are dealt. OnEnable resets the state and restarts the pointing-hand
 * animation, and Update reads mouse press and release to detect swipes. After the last card,
 * waitToNoti waits one second, adds the dealer reward to the saved balance and offers to play
 * again through OnEnable or to exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Phom.NgonNgu;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;

public class WaiterDiv : MonoBehaviour
{
    public GameObject backMiddle;
    public GameObject[] players;
    public GameObject[] backCards;
    public GameObject card;
    public GameObject baseMoney;
    public GameObject backMoney;
    public Animation handAnimation;
    public Text numberCardLeft;

    public PlayerAvatars playerAvatar;

    /// <summary>
    /// Expected swipe direction per turn, matched by index to backCards and to the clips hand_div0
    /// to hand_div3.
    /// </summary>
    Vector2[] dealDirections = new Vector2[4];
    /// <summary>
    /// The first four dealt cards stay on screen; every later card reuses slot 4 and is destroyed
    /// 0.2 s after its flight ends.
    /// </summary>
    GameObject[] dealtCards = new GameObject[5];

    ThongSoVanBai _thongSoVanBai = new ThongSoVanBai(4, 10, 0);
    bool pressedOnDeck = false;
    int count;
    int numTurn;
    int turn;
    /// <summary>
    /// 180 lies outside the accepted 30-degree window, so a release without movement after a deal
    /// keeps this value and deals nothing.
    /// </summary>
    float angle = 180;
    Vector2 pos1 = Vector2.zero;
    Vector2 pos2 = Vector2.zero;
    Vector2 deltaPos = Vector2.zero;

    Config.Parameters _parameter = new Config.Parameters();

    public void OnEnable()
    {
        NotiBoard.FadeText(NgonNguFactory.Instance.NoteDealer + " " + _parameter.DealerSalary.ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency);
        dealDirections[0] = new Vector2(-1, -1);
        dealDirections[1] = new Vector2(1, 0);
        dealDirections[2] = new Vector2(0, 1);
        dealDirections[3] = new Vector2(-1, 0);
        pressedOnDeck = false;
        count = 0;
        turn = 0;
        numTurn = 0;
        angle = 180;
        pos1 = Vector2.zero;
        pos2 = Vector2.zero;
        deltaPos = Vector2.zero;
        destroyCard();
        backMiddle.SetActive(true);
        InitPlayers();
        handAnimation.gameObject.SetActive(true);
        handAnimation.clip = handAnimation.GetClip("hand_div0");
        handAnimation.clip.legacy = true;
        handAnimation.wrapMode = WrapMode.Loop;
        handAnimation.Play();
    }

    void InitPlayers()
    {
        List<ThongTinNguoiChoi> playerLst = new List<ThongTinNguoiChoi>();
        // Random opponents are generated from _thongSoVanBai and handed to the avatar panel.
        playerLst.AddRange(Util.RandomNguoiChoi(_thongSoVanBai));
        playerAvatar.SetupPlayerAvatar(playerLst);
    }

    void Update()
    {
        // At 52 cards the end sequence starts once, and setting numTurn to 53 stops the coroutine
        // being started again while input stays ignored.
        if (numTurn >= 52)
        {
            if (numTurn == 52)
            {
                StartCoroutine(waitToNoti());
                handAnimation.gameObject.SetActive(false);
                numTurn = 53;
            }
            return;
        }
        // A press counts only if the UI raycast hits backMiddle itself; otherwise pressedOnDeck
        // stays false and the release deals nothing.
        if (Input.GetMouseButtonDown(0))
        {
            pos1 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);
            foreach (var result in results)
            {
                if (result.gameObject == backMiddle)
                {
                    pressedOnDeck = true;
                    break;
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            pos2 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (pressedOnDeck)
            {
                deltaPos = new Vector2(pos2.x - pos1.x, pos2.y - pos1.y);
                if (deltaPos != Vector2.zero)
                {
                    // Vector2.Angle returns 0 to 180 degrees, so the check below accepts swipes
                    // within 30 degrees of the expected direction. For example, turn 1 expects
                    // (1,0), and a swipe of (100,40) gives about 21.8 degrees, which is accepted.
                    angle = Vector2.Angle(dealDirections[turn], deltaPos);
                }

                if (angle > -30 && angle < 30)
                {
                    dealtCards[count] = GameObject.Instantiate(card.gameObject, handAnimation.transform.parent, true);
                    dealtCards[count].transform.SetAsLastSibling();
                    dealtCards[count].SetActive(true);
                    iTween.MoveTo(dealtCards[count], backCards[turn].transform.position, Const.ThoiGianPhatBai);

                    Singleton<Manager.Audio>.Instance.PlaySoundDiv();
                    if (count >= 4) GameObject.Destroy(dealtCards[count], Const.ThoiGianPhatBai + 0.2f);
                    else count++;

                    handComplete = true;
                    numTurn++;
                    numberCardLeft.text = (52 - numTurn).ToString();
                    // On the 52nd card the turn and hand clip are left unchanged, and the next
                    // Update sees numTurn 52 and finishes the round.
                    if (numTurn >= 52) return;
                    // Turn cycles 0, 1, 2, 3, 0, so a clip named hand_div followed by the turn
                    // must exist for each seat.
                    turn = (++turn) % 4;
                    handAnimation.transform.SetAsLastSibling();
                    handAnimation.clip = handAnimation.GetClip("hand_div" + turn);
                    handAnimation.Play();
                    angle = 180;
                }
            }
            pressedOnDeck = false;
        }
    }

    public void OnCompleteHand()
    {
        Debug.Log("complete!");
        handComplete = true;
    }

    bool handComplete = true;

    IEnumerator waitToNoti()
    {
        yield return new WaitForSeconds(1f);
        // The first callback replays the round by calling OnEnable directly; the second leaves
        // through ExitWaiterDiv.
        NotiBoard.OpenNotiChoosen($"{NgonNguFactory.Instance.WasRewarded}: {_parameter.DealerSalary} {NgonNguFactory.Instance.Currency}\n{NgonNguFactory.Instance.AgainQuestion}?", NgonNguFactory.Instance.Again, NgonNguFactory.Instance.NoAgain, delegate
        {
            Singleton<Manager.Audio>.Instance.PlaySoundClick();
            OnEnable();
        }, delegate ()
        {
            Singleton<Manager.Audio>.Instance.PlaySoundClick();
            ExitWaiterDiv();
        });
        Singleton<Manager.Audio>.Instance.PlayAudio("Join2");
        // The reward is saved while the dialog is open, before the player chooses, so both choices
        // keep it.
        ZPlayerPrefs.SetLong("playerXu", ZPlayerPrefs.GetLong("playerXu") + _parameter.DealerSalary);
        ZPlayerPrefs.Save();
        ResetDiv();
    }

    private void ResetDiv()
    {
        destroyCard();
        numberCardLeft.text = "52";
        backMiddle.SetActive(true);
    }

    public void ExitWaiterDiv()
    {
        // Re-shows baseMoney and backMoney and then deactivates this panel, which stops Update
        // from running.
        ResetDiv();
        baseMoney.SetActive(true);
        backMoney.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void destroyCard()
    {
        // Only slots below count are visited, and slots already destroyed are skipped by the null
        // check.
        for (int i = 0; i < count; i++)
        {
            if (dealtCards[i] != null) GameObject.Destroy(dealtCards[i]);
        }
    }
}
