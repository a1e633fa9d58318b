/*
 * Pre-fills the name field from the saved name and, on save, stores a non-empty name and switches
 * to avatar selection.
 */
using UnityEngine;
using UnityEngine.UI;
public class InputName : MonoBehaviour {

	public InputField inputName;
	public GameObject ChonAvatar;
	void OnEnable()
	{
		string name = ZPlayerPrefs.GetString("playerName");
		if(name != "")
		{
			inputName.text = name;
			
		}
	}
	public void SavePlayerName()
	{
		// An empty field only shows a fading message and leaves this panel open.
		if(inputName.text != "")
		{
			ChonAvatar.SetActive(true);
			gameObject.SetActive(false);
			ZPlayerPrefs.SetString("playerName", inputName.text);
			ZPlayerPrefs.Save();
		}
		else
		{
			NotiBoard.FadeText("Tên không được để trống");
		}
	}
}
