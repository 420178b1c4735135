/*
 * Declares the bindable AdSize, which defaults to Banner, and AdUnitId, which defaults to empty,
 * for a banner ad placed in a page. The class has no drawing code of its own.
 */
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.AdMob
{
    public class AdMobView : Xamarin.Forms.View
    {
        public static readonly BindableProperty AdSizeProperty =
            BindableProperty.Create(nameof(AdSize), typeof(AdSizeEx), typeof(AdMobView), AdSizeEx.Banner);

        public static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public AdSizeEx AdSize
        {
            get => (AdSizeEx)GetValue(AdSizeProperty);
            set => SetValue(AdSizeProperty, value);
        }

        public string AdUnitId
        {
            get => (string)GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }
    }
}
