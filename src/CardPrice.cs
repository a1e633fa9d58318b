/*
 * Fills six labels at startup with the Xu reward for each card amount, formatted with
 * Const.CultureXu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPrice : MonoBehaviour
{
    public Text[] Prices;

    Config.Parameters _parameter = new Config.Parameters();

    void Awake()
    {
        // Prices must hold at least six Text entries, with index i paired with the i-th amount
        // from 10000 up to 500000; fewer entries throw IndexOutOfRangeException.
        Prices[0].text = "+" + _parameter.GetCardSalary(10000).ToString("N0", Const.CultureXu) + " Xu";
        Prices[1].text = "+" + _parameter.GetCardSalary(20000).ToString("N0", Const.CultureXu) + " Xu";
        Prices[2].text = "+" + _parameter.GetCardSalary(50000).ToString("N0", Const.CultureXu) + " Xu";
        Prices[3].text = "+" + _parameter.GetCardSalary(100000).ToString("N0", Const.CultureXu) + " Xu";

        Prices[4].text = "+" + _parameter.GetCardSalary(200000).ToString("N0", Const.CultureXu) + " Xu";
        Prices[5].text = "+" + _parameter.GetCardSalary(500000).ToString("N0", Const.CultureXu) + " Xu";
    }

}
