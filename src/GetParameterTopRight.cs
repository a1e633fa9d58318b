/*
 * Refreshes the bet and level labels from saved preferences each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetParameterTopRight : MonoBehaviour
{

	public Text bet;
	public Text level;
	void OnEnable()
	{
		 bet.text = "Mức cược: " + Util.MoneyToString(ZPlayerPrefs.GetInt("moneyBet"));
		 level.text = "Cấp độ: " + PlayerPrefs.GetString("capDoVanBai");
		
	}

}
