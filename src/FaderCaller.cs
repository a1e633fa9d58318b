/*
 * Locks the screen to landscape on load and immediately fades into the next level.
 */
using Manager;
using UnityEngine;

public class FaderCaller : MonoBehaviour
{
	private void Awake()
	{
		this.ForceOrientation();
		Singleton<ScreenFaderSingleton>.Instance.FadeAndLoadNextLevelFaster();
		string id = DeviceUniqueIdentifier.Id;
	}

	private void ForceOrientation()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		// Setting LandscapeLeft first and then AutoRotation lets the device rotate, but only
		// between the two landscape sides.
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
}
