/*
 * An icon element with a bindable image Source, a Foreground color that defaults to Color.Default,
 * and a free-form Tag string. Source and Tag have no default, so both start as null.
 */
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.View
{
    public class IconView : Xamarin.Forms.View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(IconView));

        public static readonly BindableProperty ForegroundProperty =
            BindableProperty.Create(nameof(Foreground), typeof(Color), typeof(IconView), Color.Default);

        public static readonly BindableProperty TagProperty =
            BindableProperty.Create(nameof(Tag), typeof(string), typeof(IconView));

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color Foreground
        {
            get => (Color)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        /// <summary>
        /// Tag is only stored; the class itself does nothing with it.
        /// </summary>
        public string Tag
        {
            get => (string)GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }
    }
}
