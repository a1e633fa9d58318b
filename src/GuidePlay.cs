/*
 * Gameplay variant of the guide that shows a given text and routes every active child button to a
 * supplied callback until the next ShowGuide.
 */
using UnityEngine;
using UnityEngine.UI;
public class GuidePlay : GuideGame
{
	private static GuidePlay _instance;
    public static GuidePlay Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GuidePlay>();
            }
            return _instance;
        }
    }

    public void ShowGuide(string text, System.Action onClick)
    {
        objGuide.GetComponent<Animator>().Play("Appear");
        objChat.SetActive(false);
        objGuide.SetActive(true);
        objText.GetComponent<Text>().text = text;
        objChat.SetActive(true);
        lilyState = LilyState.GUIDE_PLAY;

        Button[] buttons = GetComponentsInChildren<Button>();
        foreach(Button button in buttons)
        {
            button.enabled = true;
            // Removing runtime listeners first keeps only the latest callback per button;
            // GetComponentsInChildren skips inactive children by default, so those keep their old
            // listeners.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => onClick());
        }
    }

	public void DisableGuideCollider()
	{
		Button[] buttons = GetComponentsInChildren<Button>();
        foreach(Button button in buttons)
        {
            // Disabling the Button components stops clicks until ShowGuide enables them again.
            button.enabled = false;
        }
	}

	public void DisAppearGuide()
	{
		objGuide.GetComponent<Animator>().Play("DisAppearGuideUI");
		

	}

	
}
