// Stand-in for Xamarin.Forms: the application's pages and their navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class ToolbarItem : BindableObject
    {
        public string Text { get; set; }
        public string Icon { get; set; }
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }

        public event EventHandler Clicked;

        internal void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Page : VisualElement
    {
        INavigation _navigation;

        public string Title { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();

        public INavigation Navigation => this is NavigationPage page ? page.Stack
            : Parent is Page parent ? parent.Navigation
            : _navigation ?? (_navigation = new Navigator(null));

        /// <summary>
        /// The alert goes to ConsoleDevice.Alert rather than a native dialog.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel) => ConsoleDevice.Alert(title, message, cancel);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return await ConsoleDevice.Alert(title, message, accept, cancel) == accept;
        }

        protected virtual void OnAppearing()
        {
        }

        internal void SendAppearing() => OnAppearing();

        protected virtual bool OnBackButtonPressed() => false;

        public bool SendBackButtonPressed() => OnBackButtonPressed();
    }

    public class ContentPage : Page
    {
        View _content;

        public View Content
        {
            get => _content;
            set => _content = Adopt(value);
        }

        internal override IEnumerable<BindableObject> LogicalChildren => new[] { Content };
    }

    public class NavigationPage : Page
    {
        internal readonly Navigator Stack;

        public NavigationPage(Page root)
        {
            Stack = new Navigator(this);
            Stack.PushAsync(root);
        }

        public Page CurrentPage => Stack.NavigationStack.Last();

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage.SendBackButtonPressed()) return true;
            if (Stack.NavigationStack.Count == 1) return false;
            Stack.PopAsync();
            return true;
        }

        internal override IEnumerable<BindableObject> LogicalChildren => Stack.NavigationStack;
    }

    public class MasterDetailPage : Page
    {
        Page _master, _detail;

        public Page Master
        {
            get => _master;
            set => _master = Adopt(value);
        }

        public Page Detail
        {
            get => _detail;
            set => _detail = Adopt(value);
        }

        public bool IsPresented { get; set; }

        protected override bool OnBackButtonPressed()
        {
            if (!IsPresented) return Detail.SendBackButtonPressed();
            IsPresented = false;
            return true;
        }

        internal override IEnumerable<BindableObject> LogicalChildren => new[] { Master, Detail };
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    // The pages of one NavigationPage; the modal pages are the application's, shown over everything.
    class Navigator : INavigation
    {
        internal static readonly List<Page> Modals = new List<Page>();
        readonly List<Page> _pages = new List<Page>();
        readonly Page _owner;

        public Navigator(Page owner)
        {
            _owner = owner;
        }

        public IReadOnlyList<Page> ModalStack => Modals;
        public IReadOnlyList<Page> NavigationStack => _pages;

        public void InsertPageBefore(Page page, Page before) => _pages.Insert(_pages.IndexOf(before), _owner.Adopt(page));

        public Task<Page> PopAsync() => Task.FromResult(Pop(_pages, 1));
        /// <summary>
        /// animated is ignored here and in every other overload that takes it; nothing moves.
        /// </summary>
        public Task<Page> PopAsync(bool animated) => PopAsync();
        public Task<Page> PopModalAsync() => Task.FromResult(Pop(Modals, 0));
        public Task<Page> PopModalAsync(bool animated) => PopModalAsync();

        public Task PopToRootAsync()
        {
            while (Pop(_pages, 1) != null)
            {
            }
            return Task.CompletedTask;
        }

        public Task PopToRootAsync(bool animated) => PopToRootAsync();

        /// <summary>
        /// Nothing checks whether the page already has a parent, a case Xamarin.Forms rejects with
        /// an exception.
        /// </summary>
        public Task PushAsync(Page page)
        {
            _pages.Add(_owner == null ? page : _owner.Adopt(page));
            return Task.CompletedTask;
        }

        public Task PushAsync(Page page, bool animated) => PushAsync(page);

        public Task PushModalAsync(Page page)
        {
            Modals.Add(page);
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);

        public void RemovePage(Page page) => _pages.Remove(page);

        static Page Pop(List<Page> pages, int keep)
        {
            if (pages.Count <= keep) return null;
            var page = pages.Last();
            pages.RemoveAt(pages.Count - 1);
            return page;
        }
    }
}
