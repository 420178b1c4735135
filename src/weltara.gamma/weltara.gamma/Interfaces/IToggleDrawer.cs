/*
 * Implemented per platform and fetched through DependencyService to toggle the drawer.
 */
namespace WeltaRa.Gamma.Interfaces
{
    public interface IToggleDrawer
    {
        void ToggleDrawer();
    }
}
