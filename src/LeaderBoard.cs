/*
 * Stores one leaderboard entry and updates its UI object when a field changes. Each property
 * setter does nothing when the value is unchanged; otherwise it stores the value and calls
 * OnLeaderChange with the current rank and a string naming the field. OnLeaderChange does nothing
 * until MyObject is set, then l_LeaderChanged writes the new value into child objects found by
 * name. SwitchLeader swaps the player data of two entries while each entry keeps its own rank, so
 * rows can be reordered without moving UI objects.
 */
using UnityEngine;
using System;

public class LeaderBoard
{
    public event EventHandler<LeaderEventArgs> Change;

    private int avatarID;
    private long rank;
    private long _playerXu;
    private string displayName;
    private string userId;
    private string fbId;
    private Sprite avatar;


    /// <summary>
    /// UI row that receives updates; while null, property changes are stored but not shown.
    /// </summary>
    public GameObject MyObject;

    public int AvatarID
    {
        get
        {
            return avatarID;
        }
        set
        {
            if (avatarID != value)
            {
                avatarID = value;
                OnLeaderChange(new LeaderEventArgs(this.rank, "avatarID", type));
            }
        }
    }
    /// <summary>
    /// Copied into every LeaderEventArgs this entry creates; defaults to Top.
    /// </summary>
    public TypeLeader type = TypeLeader.Top;
    public long PlayerXu
    {
        get { return _playerXu; }
        set
        {
            if (_playerXu != value)
            {
                _playerXu = value;
                OnLeaderChange(new LeaderEventArgs(this.rank, "playerXu", type));
            }
        }
    }
    public string DisplayName
    {
        get
        {
            return displayName;
        }
        set
        {
            if (displayName != value)
            {
                displayName = value;
                OnLeaderChange(new LeaderEventArgs(this.rank, "displayName", type));
            }
        }
    }
    public string UserId
    {
        get
        {
            return userId;
        }
        set
        {
            if (userId != value)
            {
                userId = value;
                OnLeaderChange(new LeaderEventArgs(this.rank, "userId", type));
            }
        }
    }
    public Sprite Avatar
    {
        get
        {
            return avatar;
        }
        set
        {
            if (avatar != value)
            {
                avatar = value;
                OnLeaderChange(new LeaderEventArgs(this.rank, "avatar", type));
            }
        }
    }
    public long Rank
    {
        get
        {
            return rank;
        }
        set
        {
            if (rank != value)
            {
                rank = value;
                OnLeaderChange(new LeaderEventArgs(this.rank, "rank", type));
            }
        }
    }

    public LeaderBoard()
    {
        // -1 marks money and rank as not yet known.
        _playerXu = -1;
        rank = -1;
        displayName = "";
        userId = "";
        fbId = "";
        avatar = null;
        MyObject = null;
    }

    public void SwitchLeader(LeaderBoard newLead)
    {
        // The old values are saved first because the next four assignments overwrite them before
        // they are given to newLead.
        long playerXu = PlayerXu;
        string displayName = DisplayName;
        string userId = UserId;
        int avatarId = AvatarID;
        PlayerXu = newLead.PlayerXu;
        DisplayName = newLead.DisplayName;
        UserId = newLead.UserId;
        AvatarID = newLead.AvatarID;
        // The sprite is reloaded after AvatarID is set, so it matches the newly assigned id.
        Avatar = AvatarSprites.GetSprite(AvatarID);
        newLead.PlayerXu = playerXu;
        newLead.DisplayName = displayName;
        newLead.UserId = userId;
        newLead.AvatarID = avatarId;
        // Rank is not swapped, so each entry keeps its position and only the player shown there
        // changes.
        newLead.Avatar = AvatarSprites.GetSprite(newLead.AvatarID);
    }

    protected virtual void OnLeaderChange(LeaderEventArgs e)
    {
        if (MyObject == null)
            return;
        // The handler is called directly; the Change event is not raised here.
        l_LeaderChanged(this, e);
    }

    private void l_LeaderChanged(object sender, LeaderEventArgs e)
    {
        // Rank is cast to int for display only.
        int i = (int)e.Rank;
        string type = e.ChangeType;
        switch (type)
        {
            case "playerXu":
                // Money is formatted with digit grouping, for example 1234567 becomes "1,234,567"
                // under a comma-grouping culture, and the name line is rebuilt too because its
                // level name depends on money.
                MyObject.transform.Find("TextXu").GetComponent<UnityEngine.UI.Text>().text = _playerXu.ToString("N0");
                MyObject.transform.Find("TextTen").GetComponent<UnityEngine.UI.Text>().text = DisplayName + " - " + Config.LevelManager.MoneyToLevelName(_playerXu);
                break;
            case "displayName":
                MyObject.transform.Find("TextTen").GetComponent<UnityEngine.UI.Text>().text = DisplayName + " - " + Config.LevelManager.MoneyToLevelName(_playerXu);
                break;
            // MyRank is looked up with a null check because a row may not have it; the other child
            // lookups assume their children exist.
            case "rank":
                {
                    Transform rankTrans = MyObject.transform.Find("MyRank");
                    if (rankTrans != null)
                    {
                        rankTrans.GetComponent<UnityEngine.UI.Text>().text = i.ToString();
                    }
                    break;
                }
            // These fields have no UI of their own, so their changes are accepted without doing
            // anything.
            case "avatarID":
                break;
            case "avatar":
                MyObject.transform.Find("Avatar").GetComponent<UnityEngine.UI.Image>().sprite = Avatar;
                break;
            case "userId":
                break;
            case "fbId":
                break;
            default:
                Debug.Log("Hanlder change leader failed with type: " + type);
                break;

        }
    }
}

/// <summary>
/// Carries which field changed, as a string, together with the entry's rank and leader type.
/// </summary>
public class LeaderEventArgs : EventArgs {

    public string ChangeType { get; set; }

    public long Rank { get; set; }

    public TypeLeader LeaderType { get; set; }

    public LeaderEventArgs(long rank, string type, TypeLeader leaderType)
    {
        this.Rank = rank;
        this.ChangeType = type;
        this.LeaderType = leaderType;
    }
}
