/*
 * Shows RootPage as the main page and counts each start in the stored AppOpenCount setting.
 */
using WeltaRa.Gamma.Helpers;
using WeltaRa.Gamma.Views;
using Xamarin.Forms;

namespace WeltaRa.Gamma
{
    public class App : Application
    {
        public App()
        {
            MainPage = new RootPage();
        }

        protected override void OnStart()
        {
            Settings.AppOpenCount++;
        }
    }
}
