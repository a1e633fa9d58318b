/*
 * Lets the player pick an avatar from AvatarSprites: on enable it fills the content container with
 * one image per sprite, SetAvatar dims and frames the clicked image and remembers its sprite name,
 * and SaveAvatar stores that sprite's position in the list as idAvatar. On a first run, saving
 * also grants the starting coins once the notice is confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectAvatarManager : MonoBehaviour {

	public GameObject contentElement;
	public GameObject avatarElement;
	public GameObject borderAvatarElement;
	private string nameAvatar;
	private GameObject lastAvatarElement;
	private static SelectAvatarManager _instance;

	Config.Parameters _parameter = new Config.Parameters();
    public static SelectAvatarManager Instance
    {
        get {

            if(_instance == null)
            {
                _instance = FindObjectOfType<SelectAvatarManager>();
                if(_instance == null)
                {
                    Debug.LogError("Try to get CheckClick Instance but it don't have!");
                }
            }
            return _instance;
        }
    }

	void OnEnable()
	{
		// Enabling registers this component directly, so Instance skips its scene search
		// afterwards.
		_instance = this;
		foreach(Sprite s in AvatarSprites.GetSprites())
		{
			GameObject g = Instantiate(avatarElement, contentElement.transform, false);
			g.GetComponent<Image>().sprite = s;
			
			g.transform.localScale =  new Vector3(1, 1, 1);
			// The first created element becomes the initial previous selection, so SetAvatar has
			// an element to restore.
			if(lastAvatarElement == null)
				lastAvatarElement = g;
			
		}
		borderAvatarElement.SetActive(false);
	}
	
	public void SetAvatar(GameObject selectedElement)
	{
		nameAvatar = selectedElement.GetComponent<Image>().sprite.name;
		// The restore runs before the dim, so picking the current element again keeps it dimmed.
		lastAvatarElement.GetComponent<Image>().color = new Color32(255,255,255,255);
		selectedElement.GetComponent<Image>().color = new Color32(255,255,255,150);
		borderAvatarElement.transform.localPosition = selectedElement.transform.localPosition;
		lastAvatarElement = selectedElement;
		borderAvatarElement.SetActive(true);
	}

	public void SaveAvatar()
	{
		if(nameAvatar != null)
		{

			// The index is the position of the first sprite whose name matches, e.g. the third
			// sprite saves 2; with no match nothing is saved, yet the panel still closes.
			int index = 0;
			foreach(Sprite s in AvatarSprites.GetSprites())
			{
				if(s.name == nameAvatar)
				{
					ZPlayerPrefs.SetInt("idAvatar", index);
					ZPlayerPrefs.Save();
					break;
				}
				index ++;
			}
			gameObject.SetActive(false);
			
			if(Switcher.Get("first_run"))
			{
				NotiBoard.OpenNoti("Lần đầu gia nhập!\n Bạn được tặng " + _parameter.FirstSalary + " Xu", "Chúc mừng",
				()=>{
					ZPlayerPrefs.SetLong("playerXu", _parameter.FirstSalary);
					
					ZPlayerPrefs.SetInt("first_run", 1);
					ZPlayerPrefs.Save();
				});
				
			}
		}
		else
		{
			NotiBoard.FadeText("Hãy chọn 1 ảnh đại diện");
		}

	}
	
}
