// Stand-in for Unity IAP's codeless IAP (IAPButton and CodelessIAPStoreListener, not on this machine):
// a purchase button of the scene names a catalog product; tapping its Button buys it through one shared
// listener that initializes UnityPurchasing with the whole catalog. The store answers unpaid, so the
// button's onPurchaseFailed is invoked; onPurchaseComplete only when a test pays
// (StandIn.Store.CompletePurchaseForTest(CodelessIAPStoreListener.Instance.StoreController, id)).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            // Every button with a Button component buys here, unlike Unity IAP, where only a
            // button of the Purchase type subscribes and a Restore button restores purchases
            // instead.
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(PurchaseProduct);
            }
        }

        void OnEnable()
        {
            CodelessIAPStoreListener.Instance.AddButton(this);
        }

        void OnDisable()
        {
            CodelessIAPStoreListener.Instance.RemoveButton(this);
        }

        void PurchaseProduct()
        {
            CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
        }

        internal void ProcessPurchase(PurchaseEventArgs e)
        {
            onPurchaseComplete.Invoke(e.purchasedProduct);
        }

        internal void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            onPurchaseFailed.Invoke(product, reason);
        }
    }

    public class CodelessIAPStoreListener : IStoreListener
    {
        private static CodelessIAPStoreListener instance;
        private readonly List<IAPButton> activeButtons = new List<IAPButton>();

        public static CodelessIAPStoreListener Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CodelessIAPStoreListener();
                    ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                    foreach (ProductCatalogItem product in ProductCatalog.LoadDefaultCatalog().allValidProducts)
                    {
                        builder.AddProduct(product.id, product.type);
                    }
                    UnityPurchasing.Initialize(instance, builder);
                }
                return instance;
            }
        }

        public IStoreController StoreController { get; private set; }

        internal void AddButton(IAPButton button)
        {
            activeButtons.Add(button);
        }

        internal void RemoveButton(IAPButton button)
        {
            activeButtons.Remove(button);
        }

        internal void InitiatePurchase(string productId)
        {
            if (StoreController != null)
            {
                StoreController.InitiatePurchase(productId);
                return;
            }
            Product product = new Product(new ProductDefinition(productId, ProductType.Consumable));
            Engine.Post(() => OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            StoreController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Codeless IAP failed to initialize: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            bool handled = false;
            foreach (IAPButton button in activeButtons.ToArray())
            {
                if (button != null && button.productId == e.purchasedProduct.definition.id)
                {
                    button.ProcessPurchase(e);
                    handled = true;
                }
            }
            // A matching button always counts as consumed here; in Unity IAP each button's
            // consumePurchase setting picks Complete or Pending, and a purchase that no button
            // takes is logged as an error.
            return handled ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            foreach (IAPButton button in activeButtons.ToArray())
            {
                if (button != null && button.productId == product.definition.id)
                {
                    button.OnPurchaseFailed(product, reason);
                }
            }
        }
    }
}
