/*
 * Shows the products the user has bought and those still for sale, held by a CartViewModel, and
 * lets the user buy one by tapping it. The lists load only on the first appearance, because the
 * view model's IsInitialized flag is set before loading starts. A tap connects to billing and
 * attempts the purchase. On success the page clears IAPHelper's cached purchase state, rebinds the
 * lists and updates the matching Settings flag. If the connection succeeds and nothing throws, the
 * attempt is logged with device details whatever the outcome, and billing is always disconnected
 * afterwards.
 */
using System;
using System.Threading.Tasks;
using WeltaRa.Gamma.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeltaRa.Gamma.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasePage : ContentPage
    {
        /// <summary>
        /// One view model for the page's lifetime, used as the binding context and read by BindData
        /// for both lists.
        /// </summary>
        public ViewModels.CartViewModel ViewModel { get; } = new ViewModels.CartViewModel ();

        public PurchasePage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (ViewModel.IsInitialized)
            {
                return;
            }

            // The flag is set before the await, so a reappearance while products are still loading
            // does not start a second load.
            ViewModel.IsInitialized = true;
            await BindData();
        }
        #region List view Event

        /// <summary>
        /// Purchased rows only clear their selection so the tapped row does not stay highlighted.
        /// </summary>
        private void PurchasedItems_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView) sender).SelectedItem = null;
        }

        private async void AvailableItems_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView) sender).SelectedItem = null;

            // If the tapped object is not a ConversionItem, item is null and a null product id
            // goes to the purchase and log calls.
            var item = e.Item as Models.ConversionItem;

            try
            {
                // connect to the billing service
                if (!await Plugin.InAppBilling.CrossInAppBilling.Current.ConnectAsync())
                {
                    // billing failed to connect
                    await DisplayAlert("Connectivity Error","Unable to connect to the internet.","OK");

                    // Returning here still runs the finally block, which disconnects.
                    return;
                }
                var purchase = await Plugin.InAppBilling.CrossInAppBilling.Current.PurchaseAsync(item?.ProductId,
                Plugin.InAppBilling.Abstractions.ItemType.InAppPurchase, "payload", new IAP.IAPVerify());

                if (purchase == null) // Purchase not successful
                {

                    await DisplayAlert("Error","Failed to make the purchase","OK");
                }
                else // Purchase Successful
                {
                    // The lists are rebound before the Settings flags change, so anything reading
                    // those flags during the reload sees the old values.
                    await Reload();
                    if (purchase.ProductId == IAP.IAPConstants.RemoveAds)
                    {
                        Settings.HasAds = false;
                    }

                    if (purchase.ProductId == IAP.IAPConstants.UnlimitedConversion)
                    {
                        Settings.IsUnlimited = true;
                    }

                }

                // Reached for both outcomes, and the last argument records whether a purchase
                // object came back.
                var device = DependencyService.Get<Interfaces.IDevice>();
                await
                    ViewModel.InsertPurchase (Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString (),
                                             Plugin.DeviceInfo.CrossDeviceInfo.Current.Id,
                                             Plugin.DeviceInfo.CrossDeviceInfo.Current.Model,
                                             Plugin.DeviceInfo.CrossDeviceInfo.Current.Version,
                                             device.PackageName,
                                             device.VersionCode.ToString(),
                                             item?.ProductId, purchase != null);

            }
            catch (Exception ex)
            {
                // Something went wrong, show the error to the user
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                // Disconnect, it is okay if we never connected
                try
                {
                    // Errors are swallowed so a failed disconnect never shows a second alert after
                    // the purchase result.
                    await Plugin.InAppBilling.CrossInAppBilling.Current.DisconnectAsync();
                }
                catch
                {
                }

            }
        }

        #endregion
        #region Helper Method
        async Task BindData()
        {
            await ViewModel.LoadProducts ();
            if (ViewModel.PurchasedProducts.Count > 0)
            {
                lblPurchasedEmpty.IsVisible = false;
                lvPurchasedItems.IsVisible = true;
                // Each row is sized at 61 units, so three purchased items give a list height of
                // 183.
                lvPurchasedItems.HeightRequest = ViewModel.PurchasedProducts.Count * 61;
            }
            else
            {
                lblPurchasedEmpty.IsVisible = true;
                lvPurchasedItems.IsVisible = false;
            }
            if (ViewModel.AvailableProducts.Count > 0)
            {
                lblProductEmpty.IsVisible = false;
                lvAvailableItems.IsVisible = true;
                lvAvailableItems.HeightRequest = ViewModel.AvailableProducts.Count * 61;
            }
            else
            {
                lblProductEmpty.IsVisible = true;
                lvAvailableItems.IsVisible = false;
            }

        }
        /// <summary>
        /// Clears the static purchase cache and the two product entries in IAPHelper, then runs the
        /// same binding as the first load.
        /// </summary>
        async Task Reload()
        {
            IAP.IAPHelper.PurchasedProducts.Clear();
            IAP.IAPHelper.UnlimitedConversion = null;
            IAP.IAPHelper.RemoveAds = null;
            await BindData ();

        }

        #endregion
    }
}
