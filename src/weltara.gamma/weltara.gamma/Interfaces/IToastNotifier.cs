/*
 * Declares an asynchronous toast call that takes a type, title, description and duration and
 * returns a bool, plus the four toast types.
 */
using System;
using System.Threading.Tasks;

namespace WeltaRa.Gamma.Interfaces
{
    public interface IToastNotifier
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null);
    }

    public enum ToastNotificationType
    {
        Info,
        Success,
        Error,
        Warning
    }
}
