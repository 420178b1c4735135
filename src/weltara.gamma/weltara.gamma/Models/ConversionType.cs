/*
 * Enumerates whether a conversion is locked, plus the Unlimited and RemoveAds conversion types.
 */
namespace WeltaRa.Gamma.Models
{
    public enum ConversionStatus
    {
        Locked,
        Unlocked
    }

    public enum ConversionType
    {
        Unlimited,
        RemoveAds
    }
}
