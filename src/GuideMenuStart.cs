/*
 * Maps guide steps on the menu screen to the touch target each step unlocks, reacting after the
 * base step has advanced.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideMenuStart : GuideGame {

	public override void NextState()
	{
		base.NextState();
		// state has already been incremented by the base call, so case 1 follows the first text;
		// cases 5 to 12 unlock listTouch[state - 1], e.g. state 6 enables index 5, while 3 and 4
		// only show the hands of indices 1 and 2.
		switch(state)
		{
			case 1: EnableCollider(0);EnableHand(0);
						
				break;
			case 2:flagTouchNext = true;
				break;
			case 3:
			
					EnableHand(state - 2);break;
			case 4:EnableHand(state - 2);break;
			case 5:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 6:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 7:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 8:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 9:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 10:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 11:EnableCollider(state - 1 );EnableHand(state - 1);break;
			case 12:EnableCollider(state - 1 );EnableHand(state - 1);break;
			
		}
		if(lilyState == LilyState.GUIDE)
		objGuide.SetActive(true);
	}
	public void NextSelectPopup()
	{
		// Advances once per SetTrueFlag call, since the flag is cleared whether or not it was set.
		if(flagSelectPopup)
		NextState();
		flagSelectPopup =false;
	}
	public void SetTrueFlag()
	{
		flagSelectPopup = true;
	}

	public void OnOffPlayPopup()
	{
		switch(lilyState)
		{
			case LilyState.GUIDE:
								
								objGuide.SetActive(true);
								NextState();
								break;
			case LilyState.CHAT:objGuide.SetActive(false);break;
		}
				
	}
}
