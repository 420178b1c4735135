/*
 * Toggles the SfNavigationDrawer that forms the content of the current page in the detail's
 * navigation stack. If the detail, the page or the content is of another type, nothing happens.
 */
using Syncfusion.SfNavigationDrawer.XForms;
using WeltaRa.Gamma.Desktop;
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(NavigationDrawer))]

namespace WeltaRa.Gamma.Desktop
{
    // Opens or closes the drawer of the page shown.
    public class NavigationDrawer : IToggleDrawer
    {
        public void ToggleDrawer()
        {
            var detail = ((MasterDetailPage)Application.Current.MainPage).Detail as NavigationPage;
            ((detail?.CurrentPage as ContentPage)?.Content as SfNavigationDrawer)?.ToggleDrawer();
        }
    }
}
