// Stand-in for Xam.Plugin.Connectivity.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity;

public class CrossConnectivity
{
    public static CrossConnectivity Current { get; } = new();
    public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces()
        .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
}
