// Stand-in for Rg.Plugins.Popup; no animation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public Enums.MoveAnimationOptions PositionIn, PositionOut;
        public double ScaleIn, ScaleOut;
        public uint DurationIn, DurationOut;
        public Easing EasingIn, EasingOut;
        public bool HasBackgroundAnimation;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// No background tap exists here, so this closes nothing, unlike Rg.Plugins.Popup.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public Animations.ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static async Task PushAsync(Pages.PopupPage page, bool animate = true) => ConsoleDevice.Popups.Add(page);
        public static async Task PopAsync(bool animate = true) => ConsoleDevice.Popups.Remove(ConsoleDevice.Popups.Last());
    }
}
