/*
 * Holds mutable static ad unit identifier strings for interstitial and small banner ads.
 */
namespace WeltaRa.Gamma
{
    public class AdmobId
    {
        public AdmobId()
        {
        }

        public static string AdsInterstitial = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        public static string AdsSmallBanner  = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    }
}
