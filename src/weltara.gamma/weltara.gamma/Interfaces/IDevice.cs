/*
 * Exposes screen brightness and brightness mode as settable integers, app version and package
 * details, and a Close call.
 */
namespace WeltaRa.Gamma.Interfaces
{
    public interface IDevice
    {
        int Brightness { get; set; }
        int BrightnessMode { get; set; }

        int VersionCode { get; }
        string VersionName { get; }
        string PackageName { get; }

        void Close();
    }
}
