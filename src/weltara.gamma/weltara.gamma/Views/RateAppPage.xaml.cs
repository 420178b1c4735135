/*
 * A popup asking the user to rate the app. Rate now opens the app's link, and both Rate now and No
 * thanks clear CanShowRateApp before closing. Later only closes the popup and leaves the setting
 * as it was.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using WeltaRa.Gamma.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeltaRa.Gamma.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateAppPage : PopupPage
    {
        public RateAppPage()
        {
            InitializeComponent();
        }

        private async void RateNow_OnClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(Constants.AppInfo.AndroidUrl));
            Settings.CanShowRateApp = false;
            await PopupNavigation.PopAsync();
        }

        private async void Later_OnClicked(object sender, EventArgs e)
        {
            await PopupNavigation.PopAsync();
        }

        private async void NoThanks_OnClicked(object sender, EventArgs e)
        {
            Settings.CanShowRateApp = false;
            await PopupNavigation.PopAsync();
        }
    }
}
