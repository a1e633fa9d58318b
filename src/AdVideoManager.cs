/*
 * Plays rewarded videos through a list of ad networks, Adcolony and then Unity, which
 * AddNetworkQueue grows to two entries. PlayAdVideo plays the first network that reports a loaded
 * ad. If none has one and the request is MakeMoney, it shows a loading board, checks the
 * connection, and then ReLoadAd polls until an ad is ready, a timeout passes or StopPlay is
 * called. Each network's events are re-raised as OnAdRewarded and OnAdFinished, and they clear the
 * static _watchingVideo flag that blocks a second video meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdVideoManager  : Singleton<AdVideoManager>
{
    private float timeInit = 15;
    private TypePromoteVideo typeVideo = TypePromoteVideo.MakeMoney;
    public event EventHandler<EventArgs> OnAdRewarded = (a, b) =>
    {

    };
    public event EventHandler<EventArgs> OnAdFinished = (a, b) =>
    {

    };

    private void Awake()
    {
        // The first call adds Adcolony and the second adds Unity; the third finds two networks and
        // returns.
        AddNetworkQueue();
        AddNetworkQueue();
        AddNetworkQueue();
    }

/// <summary>
/// The VideoSalary of this object sets the xu paid for a MakeMoney video.
/// </summary>
private Config.Parameters _parameter = new Config.Parameters { };
    /// <summary>
    /// Set when a network starts playing and cleared by the reward, skip, limit, close and
    /// leaving-application events; while it is set, PlayAdVideo keeps the current typeVideo and
    /// plays nothing.
    /// </summary>
    private static bool _watchingVideo = false;
    private List<MyAd.MyAdNetwork> ListNetwork = new List<MyAd.MyAdNetwork>();

    public void AddNetwork(string nameNetwork)
    {
        MyAd.MyAdNetwork network = new MyAd.MyAdNetwork(nameNetwork);
        network.CreateAd();
        ListNetwork.Add(network);
        HandleResultCallBack(network);
    }

    /// <summary>
    /// The choice goes by the current count: 0 gives Adcolony, 1 gives Unity, and 2 or more adds
    /// nothing, so this path never holds more than two networks.
    /// </summary>
    public void AddNetworkQueue()
    {
        string networkName = "Adcolony";
        switch (ListNetwork.Count)
        {
            case 0:
                networkName = "Adcolony";
                break;
            case 1:
                networkName = "Unity";
                break;
            default:
                return;
        }
        AddNetwork(networkName);
    }

    /// <summary>
    /// Reports true if any network has a loaded ad; it also calls AddNetworkQueue, which adds a
    /// missing network until there are two.
    /// </summary>
    public bool IsReady()
    {
        bool result = false;
        foreach (MyAd.MyAdNetwork network in ListNetwork)
        {
            if (network.IsLoaded())
            {
                result = true;
            }
        }
        AddNetworkQueue();        
        return result;
    }

    public void LoadAd()
    {
        foreach (MyAd.MyAdNetwork network in ListNetwork)
        {
            network.LoadAd("");
        }
    }

	public void SwitchGame(){		
	}

    /// <summary>
    /// The type is kept while a video runs, so the reward of the running video stays the same.
    /// </summary>
    public void PlayAdVideo(TypePromoteVideo type)
    {
        if (!_watchingVideo)
        {
            typeVideo = type;
        }
        PlayIfAvailable();
    }

    private void PlayIfAvailable()
    {
        if (_watchingVideo)
        {
            return;
        }
        if (IsReady())
        {
            foreach (var network in ListNetwork)
            {
                if (network.IsLoaded())
                {
                    network.PlayAd();
                    _watchingVideo = true;
                    forceStop = false;
                    return;
                }
            }
        }
        // Only MakeMoney falls back to reloading; other types return without a message when no ad
        // is loaded.
        if (typeVideo == TypePromoteVideo.MakeMoney)
        {
            // Closing the loading board calls StopPlay, and the flag it sets makes ReLoadAd stop
            // waiting.
            NotiBoard.OpenLoading(Phom.NgonNgu.NgonNguFactory.Instance.Loading, () => { StopPlay(); });
            CheckNetworkAvailble(() =>
            {
                StartCoroutine(ReLoadAd());
            }, () =>
            {
                NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.MustHaveConnect, null);
            });
        }
        else
        {
            return;
        }
    }

    private void CheckNetworkAvailble(Action success, Action failed)
    {
        StartCoroutine(Util.checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                success();
            }
            else
            {
                failed();
            }
        }));
    }

    /// <summary>
    /// Each poll waits 0.5 s and takes deltaTime plus 0.5 off timeInit. At deltaTime 0.02 each poll
    /// takes 0.52 off 15, so the 29th poll goes below zero and shows the retry message. The wait is
    /// about 14 s.
    /// </summary>
    private IEnumerator ReLoadAd()
    {
        LoadAd();
        var timeWatch = timeInit;
        var timeWait = 0.5f;
        while (!IsReady() && !forceStop)
        {
            timeWatch -= Time.deltaTime + timeWait;
            if (timeWatch < 0)
            {
                NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.PleaseRetry, Phom.NgonNgu.NgonNguFactory.Instance.Failed, null);
                yield break;
            }
            yield return new WaitForSeconds(timeWait);
        }
        // Closes the loading board whether the loop ended on a ready ad or on forceStop.
        NotiBoard.DestroyNoti();
        if (!forceStop)
        {
            // Calls PlayAdVideo again with the stored type, so the request is retried with the
            // same reward.
            PlayAdVideo(typeVideo);
        }
        // Resets forceStop so the next request starts waiting normally.
        forceStop = false;
    }

    private void HandleResultCallBack(MyAd.MyAdNetwork network)
    {
        network.OnAdRewarded += (object sender, EventArgs args) =>
        {
            // A reward counts only while the flag is set, so a reward that arrives with no video
            // playing grants nothing.
            if (_watchingVideo)
            {
                OnRewardedHandle();
                OnAdRewarded(sender, args);
                OnAdFinished(sender, args);
                _watchingVideo = false;
            }
        };

        network.OnAdSkipping += (sender, args) =>
        {
            Debug.Log("The ad was skipped before reaching the end.");
            NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.VideoSkiped, Phom.NgonNgu.NgonNguFactory.Instance.Alert, null);
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };

        network.OnAdLimited += (sender, args) =>
        {
            NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.CantShowVideo, Phom.NgonNgu.NgonNguFactory.Instance.Error, null);
            Debug.LogError("The ad failed to be shown.");
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };

        network.OnAdLoaded += (sender, args) =>
        {

        };

        // A failed load reports the video as finished but leaves _watchingVideo as it is.
        network.OnAdFailedToLoad += (sender, args) =>
        {
            OnAdFinished(sender, args);
        };

        network.OnAdOpening += (sender, args) =>
        {

        };

        network.OnAdStarted += (sender, args) =>
        {

        };

        network.OnAdClosed += (sender, args) =>
        {
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };

        network.OnAdLeavingApplication += (sender, args) => {
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };


    }

    /// <summary>
    /// Adds one to the saved count of watched videos for every type. Only MakeMoney pays xu here.
    /// </summary>
    void OnRewardedHandle()
    {
        ZPlayerPrefs.SetFloat("timeWatchVideo", ZPlayerPrefs.GetFloat("timeWatchVideo") + 1);
        ZPlayerPrefs.Save();
        switch (typeVideo)
        {
            case TypePromoteVideo.DoubleBet:
            case TypePromoteVideo.DoubleWin:
            case TypePromoteVideo.DecreaseLose:
                break;
            case TypePromoteVideo.MakeMoney:
                NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.Watched + "\n" + Phom.NgonNgu.NgonNguFactory.Instance.WasRewarded + " " + _parameter.VideoSalary.ToString("N0", Const.CultureXu) + " " + Phom.NgonNgu.NgonNguFactory.Instance.Currency, () => {
                    Config.LevelManager.XuLyLevelUp(null, new Action(()=> 
                        {                            
                            UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Particles/Levelup"));
                        }), null);
                });
                // The saved balance goes up at once; the level-up check waits until the player
                // closes the message.
                ZPlayerPrefs.SetLong("playerXu", ZPlayerPrefs.GetLong("playerXu") + _parameter.VideoSalary);
                ZPlayerPrefs.Save();
                // Refreshes an open PopupThemXu so the balance it shows includes the reward.
                GameObject popupThemmoneyObject = GameObject.Find("PopupThemXu");
                if (popupThemmoneyObject != null && popupThemmoneyObject.activeSelf)
                {
                    Debug.Log("Tim thay popup");
                    popupThemmoneyObject.GetComponent<PopupThemXu>().SetText();
                }
                break;
        }
    }

    /// <summary>
    /// Set by StopPlay, read by ReLoadAd, and cleared when a video starts or when ReLoadAd ends.
    /// </summary>
    bool forceStop = false;
    public void StopPlay()
    {
        forceStop = true;
    }
}
