/*
 * Leaderboard popup that asks FirebaseManager to start loading each list only once per popup
 * instance. After that first request, it only rescrolls LeaderManager to the player's row. The
 * scroll handlers request more rows when a list reaches either end, and UpdateStatus forwards a
 * status string to FirebaseManager and refreshes the labels.
 */
using UnityEngine;
using Phom.NgonNgu;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class PopupLeaderboard : MonoBehaviour
{
    /// <summary>
    /// Set once the first load request for that list has been made and never reset here, so later
    /// openings only rescroll.
    /// </summary>
    ObscuredBool ListenedMyRank = false;
    ObscuredBool ListenedTopRank = false;
    public Text myRankRange;
    public Text TitleText;
    public Text MyRankText;
    public Text TopText;
    public Text OfflineText;

    public Text HolderStatus;
    public InputField StatusField;

    void OnEnable()
    {
        SetText();
        if (ListenedMyRank == false)
        {
            Singleton<FirebaseManager>.Instance.GetMyRankLeaderboard();
            ListenedMyRank = true;
        }
        else
        {
            LeaderManager.Instance.ScrollInvoke(TypeLeader.MyRank);
        }
    }

    public void StartListenerTop()
    {
        if (ListenedTopRank == false)
        {
            Singleton<FirebaseManager>.Instance.StartListenerLeaderboardTop();
            ListenedTopRank = true;
        }
        else
        {
            LeaderManager.Instance.ScrollInvoke(TypeLeader.Top);
        }
    }

    /// <summary>
    /// value is a normalized scroll position: 0 or below loads more at the last end, 1 or above
    /// loads more at the first end, and anything in between does nothing.
    /// </summary>
    public void OnChangeScrollTop(float value)
    {
        if (value <= 0)
        {
            Singleton<FirebaseManager>.Instance.ContinueLoadTopRank_Last(true);
        }
        else if (value >= 1)
        {
            Singleton<FirebaseManager>.Instance.ContinueLoadTopRank_First(true);
        }
    }

    public void OnChangeScrollMy(float value)
    {
        if (value <= 0)
        {
            Singleton<FirebaseManager>.Instance.ContinueLoadMyRank_Last(true);
        }
        else if (value >= 1)
        {
            Singleton<FirebaseManager>.Instance.ContinueLoadMyRank_First(true);
        }
    }

    void SetText()
    {
        TitleText.text = NgonNguFactory.Instance.Leaderboard.ToUpper();
        MyRankText.text = NgonNguFactory.Instance.MyRank;
        TopText.text = NgonNguFactory.Instance.TopRank;
        OfflineText.text = NgonNguFactory.Instance.MustHaveConnect;
    }

    /// <summary>
    /// The int is cast to TypeLeader and used as an index into LeaderManager's two-element arrays,
    /// so only the values of MyRank and Top are valid.
    /// </summary>
    public void MoveScroll2MyRank(int typeLeader)
    {
        LeaderManager.Instance.ScrollInvoke((TypeLeader)typeLeader);
    }

    public void UpdateStatus(string s)
    {
        Singleton<FirebaseManager>.Instance.SaveStatus(s);
        SetText();
    }
}
