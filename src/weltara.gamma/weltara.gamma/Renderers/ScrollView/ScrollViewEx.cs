/*
 * A ScrollView with a bindable VerticalScrollBarEnabled flag, on by default. The class only stores
 * the flag, so the code that draws the view decides its effect.
 */
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.ScrollView
{
    public class ScrollViewEx : Xamarin.Forms.ScrollView
    {
        public static readonly BindableProperty VerticalScrollBarEnabledProperty =
            BindableProperty.Create(nameof(VerticalScrollBarEnabled), typeof(bool), typeof(ScrollViewEx), true);

        public bool VerticalScrollBarEnabled
        {
            get => (bool)GetValue(VerticalScrollBarEnabledProperty);
            set => SetValue(VerticalScrollBarEnabledProperty, value);
        }
    }
}
