// Stand-in for the phone's own services (the Android Activity, its package and its screen): see README.md.
using WeltaRa.Gamma.Desktop;
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(WeltaRa.Gamma.Desktop.Device))]

namespace WeltaRa.Gamma.Desktop
{
    public class Device : IDevice
    {
        public int Brightness { get; set; }
        public int BrightnessMode { get; set; }
        public int VersionCode => 1;
        public string VersionName => "1.0";
        public string PackageName => "com.weltara.gamma";

        public void Close() => ConsoleDevice.Quit();
    }
}
