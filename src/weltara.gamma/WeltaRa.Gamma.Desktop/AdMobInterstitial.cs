// Stand-in for AdMob's interstitial ad: no ad service is reached; the device prints that the ad shows.
using WeltaRa.Gamma.Desktop;
using WeltaRa.Gamma.Renderers.AdMob;
using Xamarin.Forms;

[assembly: Dependency(typeof(AdMobInterstitial))]

namespace WeltaRa.Gamma.Desktop
{
    public class AdMobInterstitial : IAdMobInterstitial
    {
        public string AdUnitId { get; set; } = AdmobId.AdsInterstitial;

        public void Load()
        {
        }

        public void Show() => ConsoleDevice.Show("Ad: interstitial " + AdUnitId);
    }
}
