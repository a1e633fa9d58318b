/*
 * Starts menu background music chosen by time of day and gates entry to the play scene on having
 * enough coins for the selected bet.
 */
using UnityEngine;
using System;
using Assets.Script.Audio;
using Manager;

public class MenuStart : MonoBehaviour {

	public GameObject PopupThemXu;
	public AudioSource AudioBackground;
	
	void Awake() 
	{
		Audio.Instance.ResetSound();
		PlayBackgroundMusic();
	
	}

	private void PlayBackgroundMusic()
	{
		var hour = DateTime.Now.Hour;
		var background = Background.GetBackground();
		string playTime = "morning";
		// Hours 0 to 11 give morning, 12 to 16 afternoon and 17 to 23 night; e.g. 16:59 is
		// afternoon and 17:00 night.
		if (hour < 12) 
		{
			playTime = "morning";
		} else if (hour < 17) 
		{
			playTime = "afternoon";
		} else 
		{
			playTime = "night";
		}
		AudioBackground.clip = Resources.Load<AudioClip>(background.GetBackgroundAudioUrl(playTime));
		AudioBackground.Play();
	}

	public void LoadPlayScene()
	{
		// Equal balance and bet, e.g. 1000 and 1000, gives 0 and is allowed; the level name is
		// derived from the balance before the scene fades.
		if(ZPlayerPrefs.GetLong("playerXu") - ZPlayerPrefs.GetLong("moneyBet") >= 0)
		{
			GameObject.Find("Canvas").SetActive(false);
		   	PlayerPrefs.SetString("capDoVanBai",Config.LevelManager.MoneyToLevelName(ZPlayerPrefs.GetLong("playerXu")));
			ScreenFaderSingleton.Instance.FadeAndLoadNextLevel();
			
		}
		else
		{
			AnalyticManager.HetXu();
			NotiBoard.OpenNoti("Bạn không đủ Xu để vào bàn chơi, hãy chọn lại mức cược nhỏ hơn hoặc kiếm thêm Xu để tiếp tục",
			() => {PopupThemXu.SetActive(true);});
		}
	}
	

}
