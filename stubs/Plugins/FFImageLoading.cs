// Stand-in for Xamarin.FFImageLoading.Forms.
using Xamarin.Forms;

namespace FFImageLoading.Forms;

public class CachedImage : View
{
    /// <summary>
    /// Source is not bindable here, unlike in FFImageLoading's CachedImage.
    /// </summary>
    public ImageSource Source { get; set; }
}
