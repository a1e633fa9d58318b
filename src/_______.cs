using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Rewarded-video front end over two networks: it plays the first loaded ad, and for MakeMoney it
/// also pays coins and shows a loading popup while retrying.
/// </summary>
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
        // The first call adds Adcolony and the second adds Unity. The third finds two networks
        // already queued and returns, so the list never holds more than two.
        AddNetworkQueue();
        AddNetworkQueue();
        AddNetworkQueue();
    }

private Config.Parameters _parameter = new Config.Parameters { };
    /// <summary>
    /// Static, so it is shared by every instance. While true, new play requests are ignored, and
    /// rewards are only granted while it is true.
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

    public void AddNetworkQueue()
    {
        string temp = "Adcolony";
        switch (ListNetwork.Count)
        {
            case 0:
                temp = "Adcolony";
                break;
            case 1:
                temp = "Unity";
                break;
            default:
                return;
        }
        AddNetwork(temp);
    }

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
        // Once both networks exist this call does nothing. It only fills the queue if Awake has
        // not run yet.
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
                    // This clears a cancel left over from an earlier loading popup, so it cannot
                    // stop the next retry.
                    forceStop = false;
                    return;
                }
            }
        }
        // Only MakeMoney waits and retries when nothing is loaded. Other types return silently
        // without playing.
        if (typeVideo == TypePromoteVideo.MakeMoney)
        {
            // Closing the loading popup calls StopPlay, which ends the ReLoadAd loop without
            // playing.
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

    private IEnumerator ReLoadAd()
    {
        LoadAd();
        // timeInit is 15 and each pass subtracts about 0.5 plus one frame time. That gives roughly
        // 29 checks, or about 15 seconds, before "please retry" is shown.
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
        NotiBoard.DestroyNoti();
        if (!forceStop)
        {
            // Goes back through PlayIfAvailable, so the _watchingVideo guard still applies.
            PlayAdVideo(typeVideo);
        }
        forceStop = false;
    }

    private void HandleResultCallBack(MyAd.MyAdNetwork n)
    {
        n.OnAdRewarded += (object sender, EventArgs args) =>
        {
            // The guard makes the reward count once per play. The flag is cleared right after, so
            // a later close event cannot pay again.
            if (_watchingVideo)
            {
                OnRewardedHandle();
                OnAdRewarded(sender, args);
                // OnAdFinished is also raised by skip, limit, load failure, close and leaving the
                // app. Subscribers can get it more than once for one ad, for example reward
                // followed by close.
                OnAdFinished(sender, args);
                _watchingVideo = false;
            }
        };

        n.OnAdSkipping += (sender, args) =>
        {
            Debug.Log("The ad was skipped before reaching the end.");
            NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.VideoSkiped, Phom.NgonNgu.NgonNguFactory.Instance.Alert, null);
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };

        n.OnAdLimited += (sender, args) =>
        {
            NotiBoard.OpenNoti(Phom.NgonNgu.NgonNguFactory.Instance.CantShowVideo, Phom.NgonNgu.NgonNguFactory.Instance.Error, null);
            Debug.LogError("The ad failed to be shown.");
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };

        n.OnAdLoaded += (sender, args) =>
        {

        };

        n.OnAdFailedToLoad += (sender, args) =>
        {
            OnAdFinished(sender, args);
        };

        n.OnAdOpening += (sender, args) =>
        {

        };

        n.OnAdStarted += (sender, args) =>
        {

        };

        n.OnAdClosed += (sender, args) =>
        {
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };

        n.OnAdLeavingApplication += (sender, args) => {
            OnAdFinished(sender, args);
            _watchingVideo = false;
        };


    }

    /// <summary>
    /// Every rewarded view increments timeWatchVideo. Only MakeMoney credits coins here, adding
    /// VideoSalary to playerXu and saving at once.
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
                ZPlayerPrefs.SetLong("playerXu", ZPlayerPrefs.GetLong("playerXu") + _parameter.VideoSalary);
                ZPlayerPrefs.Save();
                GameObject popupThemmoneyObject = GameObject.Find("PopupThemXu");
                // The coin text is refreshed only if the top-up popup is currently open.
                if (popupThemmoneyObject != null && popupThemmoneyObject.activeSelf)
                {
                    Debug.Log("Tim thay popup");
                    popupThemmoneyObject.GetComponent<PopupThemXu>().SetText();
                }
                break;
        }
    }

    bool forceStop = false;
    public void StopPlay()
    {
        forceStop = true;
    }
}

public class DisAppearBehavior : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}

public class FillingVideoExitBehavior : StateMachineBehaviour {
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		VideoPromoteManager.FillingDone();
	}
}

public static class ZPlayerPrefs
{
    public static System.Action ChangeProfile;
	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	[Obsolete("Use GetFloat(args) instead, e.g: int num = ZPlayerPrefs.GetFloat(key)")]
	public static float GetFloat(string key)
	{
		return GetFloat(key, 0, true);
	}

	/// <summary>
	/// If the stored text does not parse, defaultValue is returned.
	/// </summary>
	public static float GetFloat(string key, float defaultValue, bool isDecrypt = true)
	{
		float rs = defaultValue;
		if (float.TryParse(GetString(key), out rs))
		{
			return rs;
		}
		return defaultValue;
	}

	[Obsolete("Use GetInt(args) instead, e.g: int num = ZPlayerPrefs.GetInt(key)")]
	public static int GetInt(string key)
	{
		return GetInt(key, 0, true);
	}
	[Obsolete("Use GetInt(args) instead, e.g: int num = ZPlayerPrefs.GetInt(key)")]
	public static long GetLong(string key)
	{
		return GetLong(key, 0, true);
	}

	public static long GetLong(string key, long defaultValue, bool isDecrypt = true)
	{
		long rs = defaultValue;
		if (long.TryParse(GetString(key), out rs))
		{
			return rs;
		}
		// Falls back to reading the text as a float and truncating toward zero, so "1500.7" reads
		// as 1500. If that also fails the result is 0, not defaultValue.
		return (long)GetFloat(key);
	}

	public static int GetInt(string key, int defaultValue, bool isDecrypt = true)
	{
		int rs = defaultValue;
		if (Int32.TryParse(GetString(key), out rs))
		{
			return rs;
		}
		return defaultValue;
	}

	public static string GetString(string key)
	{
		string value = ObscuredPrefs.GetString(key);
		// An empty value counts as missing. The lookup then tries the old encrypted store, then
		// plain PlayerPrefs.
		if (value == "")
		{
            string valueOld = ZPlayerPrefsOld.GetString(key);
            if (valueOld != "")
            {
                // Values found in the old store are moved into ObscuredPrefs and saved, so later
                // reads skip the fallback. Plain PlayerPrefs values are not moved.
                ObscuredPrefs.SetString(key, valueOld);
                ZPlayerPrefs.Save();
            }
            else
            {
                valueOld = PlayerPrefs.GetString(key);
            }
            
			return valueOld;
		}
		else
		{
			return value;
		}
	}

    public static void Save()
    {
        ObscuredPrefs.Save();
    }
	
	public static void SetFloat(string key, float value)
	{
		string eValue = Convert.ToString(value);
		SetString(key, eValue);
	}

	public static void SetInt(string key, int value)
	{
	    string eValue = Convert.ToString(value);
		SetString(key, eValue);
	}

	public static void SetLong(string key, long value)
	{
		// The coin balance is never stored below zero; -50 is saved as 0.
		if ((key == "playerXu") && value < 0)
		{
			value = 0;
		}
		string eValue = Convert.ToString(value);
		Debug.Log("set long: " + eValue);   
		SetString(key, eValue);
	}

	public static void SetString(string key, string value)
	{
		// Writes, and raises the change event, only when the value differs from the one in
		// ObscuredPrefs. The fallback stores are not consulted here.
		if(ObscuredPrefs.GetString(key) != value)
        {
            ObscuredPrefs.SetString(key, value);
            OnPrefsChange(new PrefsEventArgs(key));
        }
	}

	public static void Initialize(string newPassword, string newSalt)
    {
        // Only the old store receives the password and salt.
        ZPlayerPrefsOld.Initialize(newPassword, newSalt);        
    }

    private static void OnPrefsChange(PrefsEventArgs e)
    {
        if(ChangeProfile != null)
        {
            // Profile listeners are notified only for coins, name and avatar.
            if (e.keyPrefs == "playerXu" || e.keyPrefs == "playerName" || e.keyPrefs == "idAvatar")
            {
                ChangeProfile();
            }
        }        
    }
}

public class AudioToggle : MonoBehaviour
{
    Toggle toggle;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        // The parent object's name decides which setting this toggle mirrors. Any other parent
        // leaves the toggle as built.
        if(transform.parent.name == "AmThanh")
        {
            if (Switcher.Get("sound"))
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
        else if(transform.parent.name == "GiongNoi")
        {
            if (Switcher.Get("giong_noi"))
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
    }

    public void ToggleAudio(bool b)
    {
        Switcher.Set("sound", b);
        Manager.Audio.Instance.ResetSound();
    }

    public void ToggleVoice(bool b)
    {
        Switcher.Set("giong_noi", b);
    }
}

public class AvatarSprites : Singleton<AvatarSprites>
{

    static Sprite[] _avatarsSprites;

    public static Sprite[] GetSprites()
    {
        if (_avatarsSprites == null)
        {
            Instance.LoadSprite();
        }
        return _avatarsSprites;
    }

    public static Sprite GetSprite(int index)
    {
        if (_avatarsSprites == null)
        {
            Instance.LoadSprite();
        }
        // Index must be 0..80, or this throws.
        return _avatarsSprites[index];
    }

    void LoadSprite()
    {
        // 81 slots are 9 tiers times 9 levels. Every name built below must exist in the folder, or
        // the dictionary lookup throws.
        _avatarsSprites = new Sprite[81];
        Dictionary<string, Sprite> spritesDic = new Dictionary<string, Sprite>();
        foreach (Sprite spr in Resources.LoadAll<Sprite>("Sprites/Characters_FULL"))
        {
            spritesDic[spr.name] = spr;
        }
        for (int i = 0; i < 81; i++)
        {
            string name = SpriteNameFromIndex(i);
            _avatarsSprites[i] = spritesDic[name];
        }
    }

    static string SpriteNameFromIndex(int i)
    {
        // Index 20 gives level 20 % 9 = 2 and tier 20 / 9 = 2, so "trungcap2".
        int level = i % 9;
        int subLevel = i / 9;
        string s = "";
        switch (subLevel)
        {
            case 0:
                s = "tapchoi" + level;
                break;
            case 1:
                s = "socap" + level;
                break;
            case 2:
                s = "trungcap" + level;
                break;
            case 3:
                s = "laolang" + level;
                break;
            case 4:
                s = "chuyennghiep" + level;
                break;
            case 5:
                s = "caothu" + level;
                break;
            case 6:
                s = "sieucaothu" + level;
                break;
            case 7:
                s = "thanbai" + level;
                break;
            case 8:
                s = "vuabacbip" + level;
                break;
            default:
                s = "vuabacbip" + level;
                break;
        }
        return s;
    }

}

public class Check
{
    /// <summary>
    /// Card codes map to ranks by code / 4, four codes per rank, and are expected sorted ascending.
    /// length may not exceed 13. The result is 0 for invalid, 1 for a single, 2 for a pair, 3 for
    /// three of a kind, 4 for four of a kind, length + 2 for a straight and length / 2 + 12 for
    /// consecutive pairs.
    /// </summary>
    public int checkValid(System.Collections.ArrayList temp, int length)
    {
        int[] tempArr = new int[13];
        if (length == 1)
        {
            return 1;
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                tempArr[i] = (int)temp[i];
            }
            if (length == 2)
            {
                if (tempArr[0] / 4 == tempArr[1] / 4)
                {
                    return 2;
                }
                return 0;
            }
            if (length == 3)
            {
                if (tempArr[0] / 4 == tempArr[1] / 4 && tempArr[1] / 4 == tempArr[2] / 4)
                {
                    return 3;
                }
            }
            if (length == 4)
            {
                if (tempArr[0] / 4 == tempArr[1] / 4 && tempArr[1] / 4 == tempArr[2] / 4 && tempArr[2] / 4 == tempArr[3] / 4)
                {
                    return 4;
                }
            }
            // Codes above 47, the top rank, may not appear in a straight or pair run. Sets checked
            // earlier may include them.
            for (int i = 0; i < length; i++)
            {
                if (tempArr[i] > 47)
                {
                    return 0;
                }
            }
            bool check = true;
            for (int i = 1; i < length; i++)
            {
                if (tempArr[i] / 4 - tempArr[i - 1] / 4 != 1)
                {
                    check = false;
                    break;
                }
            }
            // Ranks 0,1,2, for example codes 0,5,9, give 3 + 2 = 5. This check also covers three
            // cards that are not a triple.
            if (check)
            {
                return length + 2;
            }
            // thong
            if (length >= 6 && length % 2 == 0)
            {
                bool check_static_thong = true;
                if (tempArr[0] / 4 != tempArr[1] / 4)
                {
                    check_static_thong = false;
                }
                else
                {
                    for (int i = 2; i < length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            // Each pair must share a rank and start one rank above the previous
                            // pair. Codes 0,1,4,5,8,9 give 6 / 2 + 12 = 15.
                            if (tempArr[i] / 4 != tempArr[i + 1] / 4 || (tempArr[i] / 4) - (tempArr[i - 1] / 4) != 1)
                            {
                                check_static_thong = false;
                                break;
                            }
                        }
                    }
                }
                if (check_static_thong)
                {
                    return length / 2 + 12;
                }
            }
        }
        return 0;
    }
}
