/*
 * Gathers app-wide settings: title and author strings, service endpoint templates built on one
 * root address, store links, a message key and a delay value. The endpoint templates are composite
 * format strings whose numbered placeholders, starting at {0}, are filled in the listed order. The
 * store link properties are rebuilt on every read, and the Android one asks the dependency service
 * for the package name, so an IDevice implementation must be registered before it is read.
 */
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

namespace WeltaRa.Gamma
{
    public class Constants
    {
        public static string AppTitle = "PDF to Excel";
		public static string Author = "Weltara Inc.";

		public class ServiceUrl
        {
            /// <summary>
            /// Every endpoint property concatenates Root on each access, so reassigning it
            /// redirects all of them.
            /// </summary>
            public static string Root = "https://www.converter.example";
            public static string UploadFileUrl => Root + "/Micro/UploadFile?platform={0}&deviceId={1}&model={2}&version={3}&appName={4}&appVersion={5}&isPurchased={6}";
            public static string ConvertFileUrl => Root + "/Micro/ConvertFile?fileName={0}&outputType={1}";
            public static string DownloadFileUrl => Root + "/Micro/DownloadFile?fileName={0}";
            public static string InsertPurchaseUrl => Root + "/Micro/InsertPurchase?platform={0}&deviceId={1}&model={2}&version={3}&appName={4}&appVersion={5}&item={6}&status={7}";
        }
        public class AppInfo
        {
            public static string AndroidUrl => string.Format("https://play.google.com/store/apps/details?id={0}", DependencyService.Get<IDevice>().PackageName);

            public static string iOSUrl => string.Empty;

            public static string AndroidPublisherUrl => "https://play.google.com/store/apps/developer?id=Weltara Inc.";

            public static string iOSPublisherUrl => "";
        }

        public class MessageKeys
        {
            public const string ConversionSelected = "ConversionSelected";
        }

        public const int DelayTime = 2;
    }
}
