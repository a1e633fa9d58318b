/*
 * Drives a speech bubble in two modes: in GUIDE it steps through listTexts while enabling tutorial
 * touch targets one at a time, and in CHAT it shows random lines from listChats or listSexyChats.
 * NextState advances either mode; OnClickNext gates it on flagTouchNext, and subclasses override
 * it to react to the new state value. listTouch holds the targets whose 2D colliders and child
 * "hand" objects are switched off before each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGame : MonoBehaviour {

    public static GuideGame Instance
    {
        // Searches the scene for a GuideMenuStart on every access and returns null if there is
        // none, so a GuidePlay alone is not found here.
        get
        {
            return FindObjectOfType<GuideMenuStart>();
        }
    }

	public GameObject[] listTouch;

	public string[] listTexts;

	public string[] listChats;

	public string[] listSexyChats;

	public GameObject objGuide;
	public GameObject objChat;
	public GameObject objText;

	/// <summary>
	/// Index of the next listTexts entry; NextState shows that entry and then increments it.
	/// </summary>
	public int state = 0;

	public bool flagTouchNext;
	public bool flagSelectPopup;



	public  LilyState lilyState = LilyState.CHAT;
	public enum LilyState
	{
		GUIDE,
		CHAT,
        GUIDE_PLAY
	}

    public void StartGuide()
    {
		
		SetFalseAllCollider();
		objChat.SetActive(false);
		objGuide.SetActive(true);
		objText.GetComponent<Text>().text = "Xin chào "+ ZPlayerPrefs.GetString("playerName") + "! Mình tên Lily, là nhân viên của Sòng Bài. Lily xin hướng dẫn sơ qua về cách chơi để bạn biết nhé..";
		objChat.SetActive(true);
		lilyState = LilyState.GUIDE;
    }

    public void WelcomeBack()
    {
        objChat.SetActive(false);
        objGuide.SetActive(true);
        objText.GetComponent<Text>().text = "Chào mừng " + ZPlayerPrefs.GetString("playerName") + " quay trở lại Sòng Bài!";
        objChat.SetActive(true);
        lilyState = LilyState.CHAT;
    }

	public virtual void NextState()
	{
		switch(lilyState)
		{
			// With three texts, calls show entries 0, 1 and 2; the fourth finds state equal to 3,
			// switches to CHAT and shows nothing.
			case LilyState.GUIDE: 
									if(state >= listTexts.Length)
									{
										lilyState = LilyState.CHAT;
										
										return;
									}
									
									SetFalseAllCollider();
									SetFalseAllHand();
									ChangeText(listTexts[state++]);
									
							break;
			case LilyState.CHAT: ToggleChat(RandomChat());break;
		}
	
	}
	public void TurnOffChat()
	{
		// The bubble stays visible during GUIDE, so ToggleChat cannot hide it then.
		if(lilyState == LilyState.GUIDE)
		{
			
			
			return;
		}
		if(objChat.activeSelf)
			objChat.SetActive(false);
	}
	public void ToggleChat(string chatOn)
	{
		if(objChat.activeSelf)
			{
				TurnOffChat();
				return;
			}
		
		ChangeText(chatOn);
		
	}
	public void SexyAction()
	{
		switch(lilyState)
		{
			case LilyState.GUIDE:  OnClickNext();break;
			case LilyState.CHAT: ChangeText(RandomSexyChat());break;
		}
	}
	public virtual void SetFalseAllCollider()
	{
		foreach(GameObject g in listTouch)
		{
			if(g.GetComponent<BoxCollider2D>() != null)
			{
					g.GetComponent<BoxCollider2D>().enabled = false;
			}
			if(g.GetComponent<CircleCollider2D>() != null)
			{
					g.GetComponent<CircleCollider2D>().enabled = false;
			}
			
		}
	}
	public virtual void SetFalseAllHand()
	{
		foreach(GameObject g in listTouch)
		{
			Transform t = g.transform.Find("hand");
			if(t != null)
			{
				t.gameObject.SetActive(false);
			
			}
			
		}
	}
	/// <summary>
	/// Clearing flagTouchNext makes OnClickNext ignore clicks until a step sets it again.
	/// </summary>
	public virtual void EnableCollider(int indexTouch)
	{
		
		if(listTouch[indexTouch].GetComponent<BoxCollider2D>() != null)
		{
				listTouch[indexTouch].GetComponent<BoxCollider2D>().enabled = true;
		}
		if(listTouch[indexTouch].GetComponent<CircleCollider2D>() != null)
		{
				listTouch[indexTouch].GetComponent<CircleCollider2D>().enabled = true;
		}
			
		flagTouchNext = false;

			
	}
	public virtual void EnableHand(int indexTouch)
	{
		Transform t = listTouch[indexTouch].transform.Find("hand");
            if (t != null)
            {
                t.gameObject.SetActive(true);
			
            }
		
	}
	public virtual void OnClickNext()
	{
		if(flagTouchNext)
			{
	
				NextState();
				
			}
	}
	public void ChangeText(string t)
	{
		// The off-then-on sequence puts objChat through deactivation and activation even when it
		// was already showing.
		objChat.SetActive(false);
		objText.GetComponent<Text>().text = t;
		objChat.SetActive(true);
		
	}
	public string RandomChat()
	{
		// Random.Range with ints excludes the upper bound, so the index stays within the array; an
		// empty array makes the access throw.
		int index = UnityEngine.Random.Range(0,listChats.Length);

		return listChats[index];
	}

	public string RandomSexyChat()
	{
		int index = UnityEngine.Random.Range(0,listSexyChats.Length);

		return listSexyChats[index];
	}
}
