using UnityEngine;
using UnityEngine.SceneManagement;
public class ExitGame : MonoBehaviour {

	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Matched by substring on the active scene name, and any other scene ignores Escape.
			// The menu's confirmation quits the app; the match's returns to the menu.
			if(SceneManager.GetActiveScene().name.Contains("MenuStart"))
			{
				NotiBoard.OpenNotiChoosen("Bạn thật sự muốn thoát?", ()=>{Application.Quit();}, null);
			}
			if(SceneManager.GetActiveScene().name.Contains("Play"))
			{
				NotiBoard.OpenNotiChoosen("Bạn muốn thoát ván bài?", ()=>{Singleton<ScreenFaderSingleton>.Instance.FadeAndLoadPreviousLevel();}, null);
			}
		}
				
		
	}
}
