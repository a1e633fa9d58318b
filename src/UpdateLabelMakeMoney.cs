/*
 * Keeps a Xu balance label in step with ZPlayerPrefs, refreshing it on enable and whenever
 * ZPlayerPrefs raises ChangeProfile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UpdateLabelMakeMoney : MonoBehaviour
{
    public Text moneyLabel;
    public GameObject napCard;
    public GuideMenuStart guide;

    Config.Parameters _parameter = new Config.Parameters();

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the static event does not keep calling
        // into a destroyed object.
        ZPlayerPrefs.ChangeProfile += UpdateMoneyLabel;
    }

    void OnDestroy()
    {
        ZPlayerPrefs.ChangeProfile -= UpdateMoneyLabel;
    }

    void OnEnable()
    {
        moneyLabel.text = ZPlayerPrefs.GetLong("playerXu").ToString("N0", Const.CultureXu);
    }

    void UpdateMoneyLabel()
    {
        // Skips the update when the label reference is missing or already destroyed.
        if (moneyLabel != null)
            moneyLabel.text = ZPlayerPrefs.GetLong("playerXu").ToString("N0", Const.CultureXu);
    }
}
