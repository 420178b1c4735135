/*
 * Splits the two in-app products into purchased and available lists for the purchase screen.
 * LoadProducts waits for IAPHelper to load products and purchases, turns each known product into a
 * ConversionItem, and then replaces both bound collections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmHelpers;
using WeltaRa.Gamma.IAP;
using WeltaRa.Gamma.Models;

namespace WeltaRa.Gamma.ViewModels
{
    public class CartViewModel : BaseNavigationViewModel
    {
        public ObservableRangeCollection<ConversionItem> PurchasedProducts { get; } = new ObservableRangeCollection<ConversionItem>();
        public ObservableRangeCollection<ConversionItem> AvailableProducts { get; } = new ObservableRangeCollection<ConversionItem>();

        public async Task LoadProducts()
        {
            IsBusy = true;
            await IAPHelper.EnsureDataLoaded();

            var purchased = new List<ConversionItem>();
            var available = new List<ConversionItem>();
            foreach (var (product, type) in new[]
            {
                (IAPHelper.UnlimitedConversion, ConversionType.Unlimited),
                (IAPHelper.RemoveAds, ConversionType.RemoveAds)
            })
            {
                // A product the store did not return is left out of both lists.
                if (product == null)
                    continue;

                // Ownership is checked by product ID against the purchase list that IAPHelper has
                // just loaded.
                var unlocked = IAPHelper.PurchasedProducts.Any(p => p.ProductId == product.ProductId);
                (unlocked ? purchased : available).Add(new ConversionItem
                {
                    ProductId = product.ProductId,
                    Name = product.Name,
                    Description = product.Description,
                    Price = product.LocalizedPrice,
                    ConversionType = type,
                    ConversionStatus = unlocked ? ConversionStatus.Unlocked : ConversionStatus.Locked
                });
            }

            // ReplaceRange swaps the whole contents, so repeated loads don't duplicate items.
            PurchasedProducts.ReplaceRange(purchased);
            AvailableProducts.ReplaceRange(available);
            IsBusy = false;
        }
    }
}
