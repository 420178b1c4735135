/*
 * Declares the AdMob view-loaded callback, an argument type that carries no data, and an enum of
 * eight named ad sizes.
 */
namespace WeltaRa.Gamma.Renderers.AdMob
{
    public delegate void AdMobViewLoaded(object sender, AdMobViewLoadedEventArgs args);

    public enum AdSizeEx
    {
        Banner,
        Fluid,
        FullBanner,
        LargeBanner,
        Leaderboard,
        MediumRectangle,
        SmartBanner,
        WideSkyscraper
    }

    public class AdMobViewLoadedEventArgs : System.EventArgs
    {
    }
}
