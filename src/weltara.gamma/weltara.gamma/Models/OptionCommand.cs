/*
 * Enumerates six option commands, from Open and Share through Delete and Retry.
 */
namespace WeltaRa.Gamma.Models
{
    public enum OptionCommand
    {
        Open,
        Share,
        Detail,
        Rename,
        Delete,
        Retry
    }
}
