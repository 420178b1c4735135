// Stand-in for Android's toasts: the device prints the toast.
using System;
using System.Threading.Tasks;
using WeltaRa.Gamma.Desktop;
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(ToastNotifier))]

namespace WeltaRa.Gamma.Desktop
{
    public class ToastNotifier : IToastNotifier
    {
        /// <summary>
        /// Only the description is printed. The type, title, duration and context go unused, and
        /// the task completes at once with true.
        /// </summary>
        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null)
        {
            ConsoleDevice.Show("Toast: " + description);
            return Task.FromResult(true);
        }
    }
}
