/*
 * Product IDs of the two in-app purchases, and the key used to check purchase signatures.
 */
namespace WeltaRa.Gamma.IAP
{
    public static class IAPConstants
    {
        public const string UnlimitedConversion = "unlimited_conversion";
        public const string RemoveAds = "remove_ads";

        public static string PublicKey = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
    }
}
