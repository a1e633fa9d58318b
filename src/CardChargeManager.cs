/*
 * Credits in-app purchases to the saved Xu balance and reports purchase outcomes on the
 * notification board. OnEnable sets the localized title. PurchaseComplete looks up the reward for
 * the product id in Config.Parameters, adds it to the persisted "playerXu" balance, records it
 * under "soTienNapCard", saves, and then notifies. PurchaseFailed maps each handled failure reason
 * to a localized message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using Phom.NgonNgu;
using UnityEngine.Purchasing;

public class CardChargeManager : MonoBehaviour
{
    public Text TitleText;

    int wrongNumber;
    float timeWrong = -120f;
    Config.Parameters _parameter = new Config.Parameters();
    void OnEnable()
    {
        TitleText.text = NgonNguFactory.Instance.Purchase.ToUpper();
    }

    /// <summary>
    /// Adds GetCardSalary(product id) to the current balance; for example, a balance of 5,000 and a
    /// reward of 20,000 stores 25,000. The same amount overwrites soTienNapCard rather than adding
    /// to it.
    /// </summary>
    public void PurchaseComplete(Product product)
    {
        Debug.Log("Product ID: " + product.definition.id);
        ZPlayerPrefs.SetLong("playerXu", ZPlayerPrefs.GetLong("playerXu") + _parameter.GetCardSalary(product.definition.id));
        ZPlayerPrefs.SetLong("soTienNapCard", _parameter.GetCardSalary(product.definition.id));
        // Save persists both keys written above, and the notification is only shown after it.
        ZPlayerPrefs.Save();
        NotiBoard.OpenNoti($"Bạn được cộng thêm {_parameter.GetCardSalary(product.definition.id).ToString("N0", Const.CultureXu)} Xu", "Thành công");
    }

    public void PurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // Reasons without a case here, such as UserCancelled or Unknown, show no message at all.
        switch (reason)
        {
            case PurchaseFailureReason.DuplicateTransaction:
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.DuplicateTransaction}", NgonNguFactory.Instance.Failed);
                    break;
                }
            case PurchaseFailureReason.ExistingPurchasePending:
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.ExistingPurchasePending}", NgonNguFactory.Instance.Failed);
                    break;
                }
            case PurchaseFailureReason.PaymentDeclined:
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.PaymentDeclined}", NgonNguFactory.Instance.Failed);
                    break;
                }
            case PurchaseFailureReason.ProductUnavailable:
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.ProductUnavailable}", NgonNguFactory.Instance.Failed);
                    break;
                }
            case PurchaseFailureReason.PurchasingUnavailable:
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.PurchasingUnavailable}", NgonNguFactory.Instance.Failed);
                    break;
                }
            case PurchaseFailureReason.SignatureInvalid:
                {
                    NotiBoard.OpenNoti($"{NgonNguFactory.Instance.SignatureInvalid}", NgonNguFactory.Instance.Failed);
                    break;
                }
        }
    }
}
