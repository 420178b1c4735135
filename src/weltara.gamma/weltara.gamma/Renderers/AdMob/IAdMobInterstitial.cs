/*
 * Abstracts an interstitial ad with a settable unit id and Load and Show calls.
 */
namespace WeltaRa.Gamma.Renderers.AdMob
{
    public interface IAdMobInterstitial
    {
        string AdUnitId { get; set; }
        void Load();
        void Show();
    }
}
