// Stand-in for Plugin.InAppBilling: it answers unpaid.
using Newtonsoft.Json;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase, Subscription }

    public class InAppBillingProduct
    {
        public string ProductId, Name, Description, LocalizedPrice;
    }

    public class InAppBillingPurchase
    {
        public string ProductId;
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }
}

namespace Plugin.InAppBilling
{
    public class CrossInAppBilling
    {
        public static CrossInAppBilling Current { get; } = new CrossInAppBilling();
        public async Task<bool> ConnectAsync() => true;
        public Task DisconnectAsync() => Task.CompletedTask;
        /// <summary>
        /// Nothing is ever owned or bought here, and verifyPurchase is ignored.
        /// </summary>
        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null) => new InAppBillingPurchase[0];
        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null) => null;

        /// <summary>
        /// Reads the products from store.json beside this assembly instead of asking the platform
        /// store.
        /// </summary>
        public async Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) => JsonConvert.DeserializeObject<List<InAppBillingProduct>>(
            File.ReadAllText(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "store.json"))).Where(p => productIds.Contains(p.ProductId));
    }
}
