/*
 * Declares the long-click callback for a list view, which passes the clicked item as an object.
 */
namespace WeltaRa.Gamma.Renderers.ListView
{
    public delegate void ListViewLongClicked(object sender, object item);
}
