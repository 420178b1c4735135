using System;
using Xamarin.Forms;

namespace WeltaRa.Gamma.Desktop
{
    // The host's part, as MainActivity does it on Android: start Forms and load the app.
    public static class Program
    {
        public static void Main()
        {
            Forms.Init();
            Constants.ServiceUrl.Root = Environment.GetEnvironmentVariable("CONVERTER_URL") ?? Constants.ServiceUrl.Root;
            ConsoleDevice.Run(new App());
        }
    }
}
