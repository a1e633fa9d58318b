using UnityEngine;

/// <summary>
/// Static values loaded from PlayerPrefs and Resources the first time the class is used; later
/// changes to those prefs do not update them.
/// </summary>
public static class TemporaryGameVars{

	public static int playerScore = 0;
	public static int highestPlayerScore = PlayerPrefs.GetInt("highestPlayerScore");
	public static float soundVolume = 0.2f;
	public static GameObject screenFaderPrefab = Resources.Load("Prefab/FaderCanvas(DontDestroyOnLoad)") as GameObject;
	public static int highestScoreAchieved = PlayerPrefs.GetInt("highestScore");
	public static int mutedVolume = PlayerPrefs.GetInt("mutedAudio");
}
