/*
 * Make-money popup that shows the current Xu balance and the dealer and video rewards, with an
 * AdMob banner shown while enabled and hidden when disabled. On Awake it registers every valid
 * product of the default IAP catalog with Unity Purchasing, passing itself as the store listener.
 * Its listener callbacks only log a successful initialization, and ProcessPurchase marks each
 * purchase Complete without changing the balance.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Phom.NgonNgu;

public class PopupThemXu : MonoBehaviour, IStoreListener // IStoreListener
{
    public Text TitleText;

    public Text XuPlayer;
    public Text ChiaBaiXu;
    public Text XemVideoXu;
    public Text GiftXu;

    public Text DealerLabelText;
    public Text WatchVideoLabelText;
    public Text PurchaseLabelText;

    public GameObject ButtonNapCard;
    public GameObject NapCardBody;
    public GameObject MainBody;
    public GameObject Top;
    public GameObject ChiaBai;
    public GameObject PurchaseButtonElement;

    Config.Parameters _parameter = new Config.Parameters();
    /// <summary>
    /// Awake runs once per component instance, so the catalog is registered once even when the
    /// popup is shown and hidden repeatedly.
    /// </summary>
    void Awake()
    {
        IAP_Initialize();
    }

    /// <summary>
    /// Each enable resets the layout: the card top-up button and body and the dealing section are
    /// hidden, and the main body, top bar and purchase button are shown.
    /// </summary>
    public void OnEnable()
    {
        SetText();

        ButtonNapCard.SetActive(false);
        NapCardBody.SetActive(false);
        ChiaBai.SetActive(false);
        MainBody.SetActive(true);
        Top.SetActive(true);
        PurchaseButtonElement.SetActive(true);
        ShowAdmobBanner();
    }

    public void SetText()
    {
        ChiaBaiXu.text = "+" + _parameter.DealerSalary.ToString("N0", Const.CultureXu);
        XemVideoXu.text = "+" + _parameter.VideoSalary.ToString("N0", Const.CultureXu);
        // The balance is read fresh from ZPlayerPrefs, so reopening the popup reflects Xu credited
        // since it was last shown.
        XuPlayer.text = ZPlayerPrefs.GetLong("playerXu").ToString("N0", Const.CultureXu);

        DealerLabelText.text = NgonNguFactory.Instance.Dealer;
        WatchVideoLabelText.text = NgonNguFactory.Instance.WatchVideo;
        PurchaseLabelText.text = NgonNguFactory.Instance.Purchase;

        TitleText.text = NgonNguFactory.Instance.MakeMoney.ToUpper();
    }

    public void OnDisable()
    {
        DisableAdmobBanner();
    }

    public void ShowAdmobBanner()
    {
        // When the AdMobManager singleton is null, the banner call is skipped.
        if (Singleton<AdMobManager>.Instance != null)
        {
            Singleton<AdMobManager>.Instance.ShowBanner();
        }
    }

    public void DisableAdmobBanner()
    {
        if (Singleton<AdMobManager>.Instance != null)
        {
            Singleton<AdMobManager>.Instance.HideBanner();
        }
    }

    //IAP
    private void IAP_Initialize()
    {
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module); // ConfigurationBuilder

        var catalog = ProductCatalog.LoadDefaultCatalog();

        // Products with store-specific IDs are registered with an IDs map of id per store; others
        // use product.id on every store.
        foreach (var product in catalog.allValidProducts)
        {
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in product.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(product.id, product.type, ids);
            }
            else
            {
                builder.AddProduct(product.id, product.type);
            }
        }
        // Initialization is asynchronous: OnInitialized or OnInitializeFailed is called back on
        // this object later.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP Initialized");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }
    /// <summary>
    /// Returning Complete tells Unity IAP the purchase is finished and need not be delivered again;
    /// no Xu is credited in this method.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
    {

    }

    //end
}
