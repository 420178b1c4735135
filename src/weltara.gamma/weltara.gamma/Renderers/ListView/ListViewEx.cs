/*
 * A ListView with two bindable switches for its horizontal and vertical scroll bars, both on by
 * default. The class only stores these values; whether a bar is hidden depends on code that reads
 * them.
 */
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.ListView
{
    public class ListViewEx : Xamarin.Forms.ListView
    {
        public static readonly BindableProperty HorizontalScrollBarEnabledProperty =
            BindableProperty.Create(nameof(HorizontalScrollBarEnabled), typeof(bool), typeof(ListViewEx), true);

        public static readonly BindableProperty VerticalScrollBarEnabledProperty =
            BindableProperty.Create(nameof(VerticalScrollBarEnabled), typeof(bool), typeof(ListViewEx), true);

        public bool HorizontalScrollBarEnabled
        {
            get => (bool)GetValue(HorizontalScrollBarEnabledProperty);
            set => SetValue(HorizontalScrollBarEnabledProperty, value);
        }

        public bool VerticalScrollBarEnabled
        {
            get => (bool)GetValue(VerticalScrollBarEnabledProperty);
            set => SetValue(VerticalScrollBarEnabledProperty, value);
        }
    }
}
