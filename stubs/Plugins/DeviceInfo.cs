// Stand-in for Xam.Plugin.DeviceInfo: this machine.
using System.Runtime.InteropServices;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    /// <summary>
    /// The plugin's Platform enum names device systems such as Android and iOS; this one names only
    /// desktop systems.
    /// </summary>
    public enum Platform { Windows, macOS, Linux }
}

namespace Plugin.DeviceInfo
{
    public class CrossDeviceInfo
    {
        public static CrossDeviceInfo Current { get; } = new();
        public Platform Platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? Platform.Windows
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? Platform.macOS : Platform.Linux;
        public string Id => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        public string Model => Environment.MachineName;
        public string Version => Environment.OSVersion.Version.ToString();
    }
}
