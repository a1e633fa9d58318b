// Stand-in for Unity IAP's ProductCatalog (not on this machine): LoadDefaultCatalog reads the catalog
// from Resources/IAPProductCatalog.json: {"products":[{"id":"10k","type":"Consumable","storeIDs":[{"store":"...","id":"..."}]}]}
// (type by name or number). A missing catalog is an empty one.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        internal readonly List<StoreID> storeIDs = new List<StoreID>();

        public ICollection<StoreID> allStoreIDs
        {
            get { return storeIDs; }
        }
    }

    public class ProductCatalog
    {
        private readonly List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allValidProducts
        {
            get { return products.FindAll(p => !string.IsNullOrEmpty(p.id)); }
        }

        public static ProductCatalog LoadDefaultCatalog()
        {
            ProductCatalog catalog = new ProductCatalog();
            TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null)
            {
                return catalog;
            }
            using (JsonDocument document = JsonDocument.Parse(asset.text))
            {
                foreach (JsonElement element in document.RootElement.GetProperty("products").EnumerateArray())
                {
                    ProductCatalogItem item = new ProductCatalogItem();
                    item.id = element.GetProperty("id").GetString();
                    JsonElement type;
                    if (element.TryGetProperty("type", out type))
                    {
                        // This stub's ProductType has only Consumable, so a type given by the name
                        // NonConsumable or Subscription makes Enum.Parse throw, while Unity's
                        // ProductType has those values.
                        item.type = type.ValueKind == JsonValueKind.Number ? (ProductType)type.GetInt32() : (ProductType)Enum.Parse(typeof(ProductType), type.GetString());
                    }
                    JsonElement storeIDs;
                    if (element.TryGetProperty("storeIDs", out storeIDs))
                    {
                        foreach (JsonElement storeID in storeIDs.EnumerateArray())
                        {
                            item.storeIDs.Add(new StoreID { store = storeID.GetProperty("store").GetString(), id = storeID.GetProperty("id").GetString() });
                        }
                    }
                    catalog.products.Add(item);
                }
            }
            return catalog;
        }
    }
}
