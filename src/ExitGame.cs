using UnityEngine;
using UnityEngine.SceneManagement;
public class ExitGame : MonoBehaviour {

	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Matched by substring on the active scene name, and any other scene ignores Escape.
			// Both confirmations quit the app.
			if(SceneManager.GetActiveScene().name.Contains("MenuStart"))
			{
				NotiBoard.OpenNotiChoosen("Bạn thật sự muốn thoát?", ()=>{Application.Quit();}, null);
			}
			if(SceneManager.GetActiveScene().name.Contains("Play"))
			{
				NotiBoard.OpenNotiChoosen("Bạn muốn thoát ván bài?", ()=>{Application.Quit();}, null);
			}
		}
				
		
	}
}
