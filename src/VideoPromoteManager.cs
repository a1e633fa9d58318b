/*
 * Offers a rewarded ad at the end of a game: a win may offer doubling the winnings, and a loss may
 * offer waiving the loss. ShowPromoteVideo builds one on-screen button and plays a looping tick
 * sound. Clicking starts the ad, and the AdVideoManager events then apply the reward through
 * RealPlay and close the offer. The static flags isFillingVideo, isRewarded and isDone and the
 * single button instance are shared across instances. FillingDone closes the offer whether the
 * guide callback or OnAdFinished triggers it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Phom.NgonNgu;
using UnityEngine.Events;

public class VideoPromoteManager : MonoBehaviour
{
    public GameObject VideoPrefab;
    public GameObject CanvasObj;
    public GameObject TopRight;
    /// <summary>
    /// True from the moment the button appears until FillingDone runs; OnAdFinished checks it to
    /// skip closing an offer already closed.
    /// </summary>
    public static bool isFillingVideo = false;
    private static bool isRewarded = false; //biến xác nhận yêu cầu showads đã được chấp nhận

    public float speedShow = 0.2f;

    public int probalityBet = 80;
    public int probalityDouble = 20;

    public static bool IsRewarded
    {
        get { return VideoPromoteManager.isRewarded; }
    }
    public int probalityLose = 50;

    public TypePromoteVideo typePromote;

    public static bool isDone = true; //Biến xác nhận là có cần thiết phải show video hay không
    /// <summary>
    /// Only one button exists at a time; a new offer destroys the previous one.
    /// </summary>
    private static GameObject videoObjUnique = null;

    RealPlay _realPlay;
    private void Awake()
    {
        _realPlay = this.GetComponent<RealPlay>();
        // Subscribed here and removed in OnDestroy, so the reward callbacks act on this object's
        // RealPlay.
        Singleton<AdVideoManager>.Instance.OnAdRewarded += OnAdRewarded;
        Singleton<AdVideoManager>.Instance.OnAdFinished += OnAdFinished;
    }


    private static bool hadDoubleBet = false;

    public bool ShowEndGamePromoteWin()
    {
        isRewarded = false;

        // Random.Range with ints excludes 99, so the roll is 0..98. The offer appears only for
        // rolls below 20, which is 20 chances in 99; the lose path uses 50 in 99.
        if (UnityEngine.Random.Range(0, 99) >= probalityDouble)
        {
            return false;
        }
        return ShowPromoteVideo(TypePromoteVideo.DoubleWin);
    }
    public bool ShowEndGamePromoteLose()
    {
        isRewarded = false;

        if (UnityEngine.Random.Range(0, 99) >= probalityLose)
        {
            return false;
        }
        return ShowPromoteVideo(TypePromoteVideo.DecreaseLose);
    }

    public void ShowVideo(TypePromoteVideo type)
    {
        Singleton<AdVideoManager>.Instance.PlayAdVideo(type);
    }
    void ChangeText(string t) 
    {
        VideoPrefab.GetComponentInChildren<Text>().text = t;

    }
    bool ShowPromoteVideo(TypePromoteVideo type)
    {
        //check có video trong hệ thống ads hay không
        if (Singleton<AdVideoManager>.Instance.IsReady())
        {
            FillVideoComponent._speedFill = speedShow;
            typePromote = type;
            switch (type)
            {
                case TypePromoteVideo.DoubleWin:
                    GuidePlay.Instance.ShowGuide(NgonNguFactory.Instance.SkipLily, () => FillingDone());

                    // Sets the text on the prefab before instantiation, so the new copy carries
                    // it.
                    ChangeText(NgonNguFactory.Instance.DoubleReward);
                    break;
                case TypePromoteVideo.DecreaseLose:
                    GuidePlay.Instance.ShowGuide(NgonNguFactory.Instance.SkipLily, () => FillingDone());

                    ChangeText(NgonNguFactory.Instance.Exempt);
                    break;
            }
            if (videoObjUnique != null)
            {
                Destroy(videoObjUnique);
            }
            videoObjUnique = Instantiate(VideoPrefab);
            // Passing false keeps the prefab's local layout under the canvas rather than its world
            // position.
            videoObjUnique.transform.SetParent(CanvasObj.transform,false);
            isFillingVideo = true;
            videoObjUnique.GetComponent<Button>().onClick.AddListener(() =>
            {
                    isDone = false;
                    ShowVideo(type); //Show ads thật 
                    videoObjUnique.GetComponent<Button>().enabled = false; // disable button tránh người chơi nhấn b.clicks
                    videoObjUnique.GetComponent<Animator>().speed = 0; // dừn animation
                    Singleton<Manager.Audio>.Instance.Stop(); // dừng âm thanh, nhạc background
                    CallDisAppearAnimation(); //huỷ animation

            });
            // Loops until Audio.Stop runs in the click handler or in FillingDone.
            Singleton<Manager.Audio>.Instance.PlayAudioRepeat("TikTok");
            return true;
        }
        else
        {
            // With no ad ready, requests one for a later offer and reports that nothing was shown.
            Singleton<AdVideoManager>.Instance.LoadAd();
            return false;
        }
    }

    //sự kiện xảy ra khi show ads xong
    private void OnAdFinished(object sender, EventArgs args)
    {
        isDone = true;
        if (isFillingVideo == false)
        {
            return;
        }
        FillingDone();
    }
    //sự kiện xảy ra khi show ads xong
    //xảy ra trước sự kiện onAdFinished
    private void OnAdRewarded(object sender, EventArgs args)
    {
        // typePromote was set by the latest ShowPromoteVideo, so the reward matches the offer on
        // screen; DoubleBet grants nothing here.
        switch (typePromote)
        {
            case TypePromoteVideo.DoubleWin:
                _realPlay.NhanDoiXu();
                break;
            case TypePromoteVideo.DecreaseLose:
                _realPlay.MienThuaXu();
                break;
            case TypePromoteVideo.DoubleBet:
                break;
        }
        isRewarded = true;
        isDone = true;
    }  
    static void CallDisAppearAnimation()
    {
        if (videoObjUnique != null)
        {
            // Restores the animator speed that the click handler set to 0; otherwise DisAppear
            // would not animate.
            videoObjUnique.GetComponent<Animator>().speed = 1;
            videoObjUnique.GetComponent<Animator>().Play("DisAppear");
            // Cleared so later calls skip the animation and only hide the guide.
            videoObjUnique = null;
        }
        GuidePlay.Instance.DisAppearGuide();
    }
    public static void FillingDone()
    {
        Debug.Log("Filling Done: "+ isFillingDone.ToString());
        isFillingVideo = false;
        CallDisAppearAnimation();
        // Stops the looping tick before playing the closing sound.
        Singleton<Manager.Audio>.Instance.Stop();
        Singleton<Manager.Audio>.Instance.PlayAudio("Ding"); // play âm thanh ding
    }

    public static bool isFillingDone
    {
        get { return !VideoPromoteManager.isFillingVideo; }
    }

    private void OnDestroy()
    {

        // Any exception raised while unsubscribing is ignored so destruction always completes.
        try
        {
            Singleton<AdVideoManager>.Instance.OnAdFinished -= OnAdFinished;
            Singleton<AdVideoManager>.Instance.OnAdRewarded -= OnAdRewarded;
        }
        catch (Exception) { }
    }
}
