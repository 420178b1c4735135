/*
 * Sets up a scale animation for popup pages that enters from 1.2 scale and leaves toward 0.8, both
 * centered, with the background animated too.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace WeltaRa.Gamma.Animations
{
    public class PopupPageAnimation : ScaleAnimation
    {
        public PopupPageAnimation()
        {
            PositionIn = MoveAnimationOptions.Center;
            PositionOut = MoveAnimationOptions.Center;
            ScaleIn = 1.2;
            ScaleOut = 0.8;
            // Durations are in milliseconds, so opening takes 400 and closing 300.
            DurationIn = 400;
            DurationOut = 300;
            EasingIn = Easing.SinOut;
            EasingOut = Easing.SinIn;
            HasBackgroundAnimation = true;
        }
    }
}
