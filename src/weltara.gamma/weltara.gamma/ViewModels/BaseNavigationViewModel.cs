/*
 * Gives view models a navigation surface by implementing INavigation as forwards to the navigation
 * of the application's current main page. It also passes purchase records through to a
 * microservice client. The target navigation is looked up again on every call, so it follows
 * MainPage when that page is replaced. With no application or main page, pop and push calls
 * complete with null or nothing instead of throwing, and the stack properties return null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmHelpers;
using WeltaRa.Gamma.Data;
using Xamarin.Forms;

namespace WeltaRa.Gamma.ViewModels
{
    public abstract class BaseNavigationViewModel : BaseViewModel, INavigation
    {
        /// <summary>
        /// Created once per view model instance in the constructor, and shared by derived classes
        /// for their service calls.
        /// </summary>
        protected readonly IMicroService _microService;

        protected BaseNavigationViewModel()
        {
            _microService = new MicroService();
        }

        /// <summary>
        /// Every argument defaults to an empty string or false, and the returned task comes
        /// straight from the service.
        /// </summary>
        public Task<string> InsertPurchase(string platform = "", string deviceId = "", string model = "", string version = "", string appName = "", string appVersion = "", string item = "", bool status = false)
        {
            return _microService.InsertPurchase(platform, deviceId, model, version, appName, appVersion, item, status);
        }

        /// <summary>
        /// Evaluated on each access rather than cached, so a replaced MainPage is picked up.
        /// </summary>
        private INavigation _navigation => Xamarin.Forms.Application.Current?.MainPage?.Navigation;

        public void InsertPageBefore(Page page, Page before)
        {
            // Needs a current main page, since this call has no null check.
            _navigation.InsertPageBefore(page, before);
        }

        public async Task<Page> PopAsync()
        {
            // With no navigation, the ?? supplies an already completed task holding null, so
            // awaiting it still succeeds.
            return await (_navigation?.PopAsync() ?? Task.FromResult<Page>(null));
        }

        public async Task<Page> PopAsync(bool animated)
        {
            return await (_navigation?.PopAsync(animated) ?? Task.FromResult<Page>(null));
        }

        public async Task<Page> PopModalAsync()
        {
            return await (_navigation?.PopModalAsync() ?? Task.FromResult<Page>(null));
        }

        public async Task<Page> PopModalAsync(bool animated)
        {
            return await (_navigation?.PopModalAsync(animated) ?? Task.FromResult<Page>(null));
        }

        public async Task PopToRootAsync()
        {
            // Task.FromResult<object> serves as an already completed Task when there is no
            // navigation.
            await (_navigation?.PopToRootAsync() ?? Task.FromResult<object>(null));
        }

        public async Task PopToRootAsync(bool animated)
        {
            await (_navigation?.PopToRootAsync(animated) ?? Task.FromResult<object>(null));
        }

        public async Task PushAsync(Page page)
        {
            await (_navigation?.PushAsync(page) ?? Task.FromResult<object>(null));
        }

        public async Task PushAsync(Page page, bool animated)
        {
            await (_navigation?.PushAsync(page, animated) ?? Task.FromResult<object>(null));
        }

        public async Task PushModalAsync(Page page)
        {
            await (_navigation?.PushModalAsync(page) ?? Task.FromResult<object>(null));
        }

        public async Task PushModalAsync(Page page, bool animated)
        {
            await (_navigation?.PushModalAsync(page, animated) ?? Task.FromResult<object>(null));
        }

        /// <summary>
        /// Does nothing when no navigation is available.
        /// </summary>
        public void RemovePage(Page page)
        {
            _navigation?.RemovePage(page);
        }

        public IReadOnlyList<Page> ModalStack => _navigation?.ModalStack;

        public IReadOnlyList<Page> NavigationStack => _navigation?.NavigationStack;

        /// <summary>
        /// Not read or written in this class.
        /// </summary>
        public bool IsInitialized { get; set; }
    }
}
