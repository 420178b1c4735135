// Stand-in for Syncfusion.Xamarin.SfBusyIndicator.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms;

public enum AnimationTypes { Slider }

public class SfBusyIndicator : View
{
    public AnimationTypes AnimationType { get; set; }
    public Color TextColor { get; set; }
}
