/*
 * Picks between a normal and a mini floating action button size.
 */
namespace WeltaRa.Gamma.Renderers.View
{
    public enum FloatingActionButtonSize
    {
        Normal,
        Mini
    }
}
