/*
 * Bet-size popup: shows the level name for the saved balance, and stores the slider's chosen bet
 * under "moneyBet".
 */
using Config;
using UnityEngine;
using UnityEngine.UI;

public class PopupTaoBan : MonoBehaviour
{
    public Text CapDoText;
    public Text MucCuocText;
    public Slider SliderMucCuoc;

    private void OnEnable()
    {
        CapDoText.text = LevelManager.MoneyToLevelName(ZPlayerPrefs.GetLong("playerXu"));
        // Index 2 of the bet list is shown as the starting bet, and the next line moves the slider
        // to the same index.
        MucCuocText.text = LevelManager.GetMoneyBet(ZPlayerPrefs.GetLong("playerXu"))[2].ToString("N0", Const.CultureXu);
        SliderMucCuoc.value = 2f;
    }

    public void UpdateMucCuoc()
    {
        // The slider value is truncated to an index into the same bet list that OnEnable reads.
        int i = (int)SliderMucCuoc.value;
        MucCuocText.text = LevelManager.GetMoneyBet(ZPlayerPrefs.GetLong("playerXu"))[i].ToString("N0", Const.CultureXu);
        ZPlayerPrefs.SetLong("moneyBet", LevelManager.GetMoneyBet(ZPlayerPrefs.GetLong("playerXu"))[i]);
        ZPlayerPrefs.Save();
    }
}
