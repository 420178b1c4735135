/*
 * Defines primary theme colors as mutable hex strings, converted to a Xamarin.Forms Color on every
 * property read.
 */
using Xamarin.Forms;

namespace WeltaRa.Gamma
{
    public class ColorEx
    {
        public static string PrimaryHex = "#4CAF50";
        public static string PrimaryDarkHex = "#388E3C";
        public static Color Primary =>
            Color.FromHex(PrimaryHex);

        public static Color PrimaryDark =>
            Color.FromHex(PrimaryDarkHex);
    }
}
