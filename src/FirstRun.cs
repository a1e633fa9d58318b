/*
 * At scene start, when Switcher.Get("first_run") is true it opens the name popup and stores the
 * app version. Otherwise it greets the player, restores a larger old coin balance and offers an
 * update when the stored version is newer.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
public class FirstRun : MonoBehaviour {

	public GameObject PopupInputName;
	public GuideMenuStart guide;
	public GameObject effectTet;
	Config.Parameters _parameter = new Config.Parameters();
	void Start () 
	{
		Debug.Log("Need first run!");
	
		if(	Switcher.Get("first_run"))
		{

			ZPlayerPrefs.Save();
			
			PopupInputName.SetActive(true);

			PlayerPrefs.SetString("nowVersion", Application.version);
			PlayerPrefs.Save();
		}
		else
		{
			GuideGame.Instance.WelcomeBack();
			FixBug();
				try
				{
					Version oldVersion = new Version(Application.version);
					Version nowVersion = new Version(ZPlayerPrefs.GetString("nowVersion"));
					string newFeatures = ZPlayerPrefs.GetString("newFeatures");
					// CompareTo returns -1 when the running version is lower, e.g. 1.2 against a
					// stored 1.3; an empty or malformed stored string makes the Version
					// constructor throw, which the catch only logs.
					if(oldVersion.CompareTo(nowVersion) == -1)
					{
						
						NotiBoard.OpenNotiChoosen("Đã có bản cập nhật của Phom - Ta La\n" + newFeatures, "Ok", "Để sau", () => {
							Application.OpenURL("market://details?id=" + Application.identifier);
						}, () => {return ;});
						
					}
					
				}
				catch(Exception e)
				{
					Debug.Log("Error format version: " +e.ToString());
				}
			
		}
		

		AdVideoManager.Instance.IsReady();
	}
	void FixBug()
	{
		// Runs at most once: if ZPlayerPrefsOld holds more coins, e.g. 2000 against 500, 2000 is
		// copied and fixBug1 set to 1 so later starts skip it.
		if(ZPlayerPrefs.GetLong("playerXu") < ZPlayerPrefsOld.GetLong("playerXu")
			&& ZPlayerPrefs.GetInt("fixBug1") == 0
		)
		{
			ZPlayerPrefs.SetLong("playerXu", ZPlayerPrefsOld.GetLong("playerXu"));
			ZPlayerPrefs.SetInt("fixBug1",1);
			ZPlayerPrefs.Save();
		}

	}
	

	public void OpenFeedbackForm()
	{
		Application.OpenURL("https://feedback.example/form");
	}


}
