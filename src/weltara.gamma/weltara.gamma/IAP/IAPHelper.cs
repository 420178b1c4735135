/*
 * Loads the two in-app products and the user's purchases from the billing service and mirrors
 * ownership into Settings. EnsureDataLoaded connects, fetches product info, calls LoadPurchased,
 * and then always disconnects. Every failure is swallowed, so callers see null products or an
 * empty purchase list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using WeltaRa.Gamma.Helpers;

namespace WeltaRa.Gamma.IAP
{
    public static class IAPHelper
    {
        public static List<InAppBillingPurchase> PurchasedProducts { get; } = new List<InAppBillingPurchase>();
        public static InAppBillingProduct UnlimitedConversion { get; set; }
        public static InAppBillingProduct RemoveAds { get; set; }

        public static async Task EnsureDataLoaded()
        {
            // Once both products are known, later calls skip the store entirely; if either one is
            // missing, the whole load runs again.
            if (UnlimitedConversion != null && RemoveAds != null)
                return;

            try
            {
                if (!await CrossInAppBilling.Current.ConnectAsync())
                    return;

                var products = (await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase,
                    IAPConstants.UnlimitedConversion, IAPConstants.RemoveAds)).ToList();
                UnlimitedConversion = products.FirstOrDefault(p => p.ProductId == IAPConstants.UnlimitedConversion);
                RemoveAds = products.FirstOrDefault(p => p.ProductId == IAPConstants.RemoveAds);

                await LoadPurchased();
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    await CrossInAppBilling.Current.DisconnectAsync();
                }
                catch
                {
                }
            }
        }

        public static async Task LoadPurchased()
        {
            PurchasedProducts.Clear();
            try
            {
                // Purchases are fetched with IAPVerify as the verifier; on any exception the list
                // stays empty.
                PurchasedProducts.AddRange(await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase, new IAPVerify()));
            }
            catch (Exception)
            {
            }

            // With no purchases loaded, these two lines set conversion to limited and ads to on.
            Settings.IsUnlimited = PurchasedProducts.Any(p => p.ProductId == IAPConstants.UnlimitedConversion);
            Settings.HasAds = PurchasedProducts.All(p => p.ProductId != IAPConstants.RemoveAds);
        }
    }
}
