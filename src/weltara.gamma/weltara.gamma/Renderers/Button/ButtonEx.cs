/*
 * Adds nothing to Button; it differs from Button only in its type.
 */
namespace WeltaRa.Gamma.Renderers.Button
{
    public class ButtonEx : Xamarin.Forms.Button
    {
    }
}
