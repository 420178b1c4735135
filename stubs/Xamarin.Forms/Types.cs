// Stand-in for Xamarin.Forms: values, enums, styles, resources and templates.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { WordWrap, TailTruncation }
    [Flags] public enum FontAttributes { None, Bold }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum SeparatorVisibility { Default, None }
    [Flags] public enum AbsoluteLayoutFlags { None, PositionProportional = 3, All = 15 }

    // Values that only a renderer would read: each keeps what it was made from, and nothing reads it here.
    public struct Color
    {
        readonly string _hex;

        Color(string hex)
        {
            _hex = hex;
        }

        public static readonly Color Default = new Color(null);
        public static readonly Color Accent = FromHex("#FF4081");
        public static readonly Color Black = FromHex("#000000");
        public static readonly Color White = FromHex("#FFFFFF");
        public static readonly Color Gray = FromHex("#808080");
        public static readonly Color Red = FromHex("#FF0000");
        public static readonly Color Transparent = FromHex("#00FFFFFF");

        /// <summary>
        /// Keeps the string as given; Xamarin.Forms parses it into channels, and nothing here
        /// checks it.
        /// </summary>
        public static Color FromHex(string hex) => new Color(hex);

        public override string ToString() => _hex;
    }

    public struct Thickness
    {
        readonly double[] _sizes;

        public Thickness(double uniformSize) : this(new[] { uniformSize })
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(new[] { horizontalSize, verticalSize })
        {
        }

        public Thickness(double left, double top, double right, double bottom) : this(new[] { left, top, right, bottom })
        {
        }

        Thickness(double[] sizes)
        {
            _sizes = sizes;
        }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public override string ToString() => string.Join(",", _sizes);
    }

    public struct Rectangle
    {
        readonly string _bounds;

        public Rectangle(double x, double y, double width, double height)
        {
            _bounds = string.Join(",", x, y, width, height);
        }

        public override string ToString() => _bounds;
    }

    public struct LayoutOptions
    {
        readonly string _name;

        LayoutOptions(string name)
        {
            _name = name;
        }

        public static readonly LayoutOptions Start = new LayoutOptions(nameof(Start));
        public static readonly LayoutOptions Center = new LayoutOptions(nameof(Center));
        public static readonly LayoutOptions End = new LayoutOptions(nameof(End));
        public static readonly LayoutOptions Fill = new LayoutOptions(nameof(Fill));
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(nameof(StartAndExpand));
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(nameof(CenterAndExpand));
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(nameof(EndAndExpand));
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(nameof(FillAndExpand));

        public override string ToString() => _name;
    }

    /// <summary>
    /// No easing function is kept; these exist only as names.
    /// </summary>
    public class Easing
    {
        public static readonly Easing SinIn = new Easing();
        public static readonly Easing SinOut = new Easing();
    }

    public class ImageSource
    {
        string _file;

        public static implicit operator ImageSource(string file) => new ImageSource { _file = file };

        public override string ToString() => _file;
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Setter
    {
        /// <summary>
        /// A property name, applied by reflection in VisualElement.Style, where Xamarin.Forms uses
        /// a BindableProperty.
        /// </summary>
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class OnIdiom<T>
    {
        public T Phone { get; set; }
        public T Tablet { get; set; }

        // The device is a phone.
        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.Phone;
    }

    public class DataTemplate
    {
        readonly Func<object> _create;

        public DataTemplate(Func<object> loadTemplate)
        {
            _create = loadTemplate;
        }

        protected DataTemplate()
        {
        }

        public object CreateContent() => _create();
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        /// <summary>
        /// No check on the result; Xamarin.Forms throws if OnSelectTemplate returns a
        /// DataTemplateSelector.
        /// </summary>
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }
}
