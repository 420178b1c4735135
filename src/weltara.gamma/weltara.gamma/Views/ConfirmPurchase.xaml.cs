/*
 * Popup that offers a one-time "Unlimited Conversion" purchase as the alternative to waiting out a
 * two-hour gap since the last conversion. The constructor shows the remaining wait and the
 * product's localized price. A button click starts conversion at once if the flag is already set,
 * or runs the in-app billing purchase. It then records the attempt through the bound view model
 * and always disconnects billing afterwards. StartConvertFile is shared by both paths: it
 * broadcasts the conversion message and closes the popup.
 */
using System;
using System.Threading.Tasks;
using FormsToolkit;
using Plugin.DeviceInfo;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Rg.Plugins.Popup.Services;
using WeltaRa.Gamma.IAP;
using WeltaRa.Gamma.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = WeltaRa.Gamma.Interfaces.IDevice;
using WeltaRa.Gamma.Helpers;

namespace WeltaRa.Gamma.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPurchase
    {
        /// <summary>
        /// Null when the binding context is not a MainViewModel.
        /// </summary>
        protected MainViewModel ViewModel => BindingContext as MainViewModel;

        public ConfirmPurchase()
        {
            InitializeComponent();
            // Two hours minus the time elapsed since the last conversion; for example, a
            // conversion 30 minutes ago gives 1:30, shown as "1 hours, 30 minutes".
            var remaining = TimeSpan.FromHours(2) - (DateTime.UtcNow - Settings.LastConverted.ToUniversalTime());

            var fs = new FormattedString();
            fs.Spans.Add(new Span { Text = "Purchase " });
            fs.Spans.Add(new Span { Text = "Unlimited Conversion ", FontAttributes = FontAttributes.Bold });
            fs.Spans.Add(new Span { Text = "once and have your conversion within seconds" });
            fs.Spans.Add(new Span { Text = $"{Environment.NewLine}or{Environment.NewLine}" });
            fs.Spans.Add(new Span { Text = $"Wait for: {remaining.Hours} hours, {remaining.Minutes} minutes" });

            lblText.FormattedText = fs;
            btnPurchase.Text = $"Purchase ({IAPHelper.UnlimitedConversion.LocalizedPrice})";
        }

        private async void Purchase_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Already-unlimited users skip billing entirely, but the finally block still runs.
                if (Settings.IsUnlimited)
                {
                    await StartConvertFile();
                    return;
                }

                if (!await CrossInAppBilling.Current.ConnectAsync())
                {
                    await DisplayAlert("Connectivity Error", "Unable to connect to the internet.", "OK");
                    return;
                }

                var purchase =
                    await
                        CrossInAppBilling.Current.PurchaseAsync(IAPConstants.UnlimitedConversion,
                            ItemType.InAppPurchase, "payload", new IAPVerify());

                // A null result is the only outcome treated as a failed purchase here; exceptions
                // go to the catch below.
                if (purchase == null)
                {
                    await DisplayAlert("Error", "Failed to make the purchase", "OK");
                }
                else
                {
                    // The flag is set before conversion starts, so a later click takes the early
                    // path above.
                    Settings.IsUnlimited = true;
                    await StartConvertFile();
                    await IAPHelper.LoadPurchased();
                }

                // Runs for both failed and successful purchases, passing purchase != null as the
                // success flag.
                var device = DependencyService.Get<Device>();
                await
                    ViewModel.InsertPurchase(CrossDeviceInfo.Current.Platform.ToString(), CrossDeviceInfo.Current.Id,
                        CrossDeviceInfo.Current.Model, CrossDeviceInfo.Current.Version, device.PackageName,
                        device.VersionCode.ToString(), IAPConstants.UnlimitedConversion, purchase != null);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                // Disconnect errors are swallowed, including on the early-return path where no
                // connection was opened.
                try
                {
                    await CrossInAppBilling.Current.DisconnectAsync();
                }
                catch
                {
                }
            }
        }

        private async Task StartConvertFile()
        {
            // Signals conversion first, then closes the topmost popup.
            MessagingService.Current.SendMessage(Constants.MessageKeys.ConversionSelected);
            await PopupNavigation.PopAsync();
        }
    }
}
