/*
 * Extensions are compared case-insensitively, so ".PDF" gives ic_pdf, and any extension not listed
 * gets ic_file.
 */
using System;
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

namespace WeltaRa.Gamma.Helpers
{
    public static class FileExtensions
    {
        public static string DefaultIcon(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".pdf":
                    return "ic_pdf";
                case ".xlsx":
                case ".xls":
                    return "ic_excel";
                default:
                    return "ic_file";
            }
        }

        public static bool IsPdf(this string extension)
        {
            return extension.ToLowerInvariant() == ".pdf";
        }

        public static void ToToast(this string message, ToastNotificationType type)
        {
            // The toast's title is the type's name and it lasts two seconds; the returned task is
            // not awaited.
            DependencyService.Get<IToastNotifier>().Notify(type, type.ToString(), message, TimeSpan.FromSeconds(2));
        }
    }
}
