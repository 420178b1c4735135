/*
 * The app's master-detail shell: a side menu of four entries, with the file list page as the first
 * detail. Home and Purchase swap the detail page, while Explore and Rate open a link and leave the
 * detail as it is. Every tap closes the menu.
 */
using System;
using System.Collections.Generic;
using WeltaRa.Gamma.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeltaRa.Gamma.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : MasterDetailPage
    {
        /// <summary>
        /// One MainPage is kept for the life of this page, so going back Home reuses it instead of
        /// building a new one.
        /// </summary>
        private readonly MainPage _mainPage = new MainPage();

        public RootPage()
        {
            InitializeComponent();

            lvMenu.ItemsSource = new List<MasterItem>
            {
                new MasterItem { Title = "Home", Icon = "ic_home_black_24dp", Id = MasterItemEnum.Home },
                new MasterItem { Title = "Purchase", Icon = "ic_shopping_cart_black_24dp", Id = MasterItemEnum.Purchase },
                new MasterItem { Title = "Explore", Icon = "ic_explore_black_24dp", Id = MasterItemEnum.Explore },
                new MasterItem { Title = "Rate", Icon = "ic_star_black_24dp", Id = MasterItemEnum.Rate }
            };
            Detail = new NavigationPage(_mainPage);
        }

        private void Menu_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the highlight and lets the same entry be tapped
            // again.
            lvMenu.SelectedItem = null;

            switch (((MasterItem)e.Item).Id)
            {
                case MasterItemEnum.Home:
                    Detail = new NavigationPage(_mainPage);
                    break;
                case MasterItemEnum.Purchase:
                    // A new PurchasePage is built on every tap.
                    Detail = new NavigationPage(new PurchasePage { Title = "Purchase" });
                    break;
                case MasterItemEnum.Explore:
                    Device.OpenUri(new Uri(Constants.AppInfo.AndroidPublisherUrl));
                    break;
                case MasterItemEnum.Rate:
                    Device.OpenUri(new Uri(Constants.AppInfo.AndroidUrl));
                    break;
            }

            IsPresented = false;
        }
    }
}
