/*
 * A ProgressBar with a bindable BarColor; its default, Color.Default, leaves the choice of color
 * to whatever draws the bar.
 */
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.ProgressBar
{
    public class ProgressBarEx : Xamarin.Forms.ProgressBar
    {
        public static readonly BindableProperty BarColorProperty =
            BindableProperty.Create(nameof(BarColor), typeof(Color), typeof(ProgressBarEx), Color.Default);

        public Color BarColor
        {
            get => (Color)GetValue(BarColorProperty);
            set => SetValue(BarColorProperty, value);
        }
    }
}
