// Stand-in for Syncfusion.Xamarin.SfNavigationDrawer: the header and drawer content show while open.
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms;

public enum Position { Left, Bottom }

public enum Transition { SlideOnTop, Reveal }

public class SfNavigationDrawer : Xamarin.Forms.ContentView
{
    readonly StackLayout _drawer = new StackLayout { Spacing = 0, IsVisible = false, Children = { null, null } };

    public SfNavigationDrawer() => Content = new StackLayout { Spacing = 0, Children = { null, _drawer } };

    public View ContentView { get => ((StackLayout)Content).Children[0]; set => ((StackLayout)Content).Children[0] = value; }
    public View DrawerHeaderView { get => _drawer.Children[0]; set => _drawer.Children[0] = value; }
    public View DrawerContentView { get => _drawer.Children[1]; set => _drawer.Children[1] = value; }
    public bool IsOpen { get => _drawer.IsVisible; set => _drawer.IsVisible = value; }
    /// <summary>
    /// Position, Transition, swipe and the heights are only stored; nothing here slides or sizes
    /// the drawer.
    /// </summary>
    public Position Position { get; set; }
    public Transition Transition { get; set; }
    public bool EnableSwipeGesture { get; set; }
    public double DrawerHeight { get; set; }
    public double DrawerHeaderHeight { get; set; }
    public double DrawerFooterHeight { get; set; }

    public void ToggleDrawer() => IsOpen = !IsOpen;
}
