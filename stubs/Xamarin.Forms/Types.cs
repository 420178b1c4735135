// Stand-in for Xamarin.Forms: values, enums, styles, resources and templates.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Xamarin.Forms
{
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    [Flags] public enum FontAttributes { None, Bold, Italic }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum SeparatorVisibility { Default, None }
    [Flags] public enum AbsoluteLayoutFlags { None, XProportional, YProportional, PositionProportional, WidthProportional, HeightProportional = 8, SizeProportional = 12, All = 15 }

    public struct Color
    {
        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static readonly Color Default = new Color(-1, -1, -1, -1);
        public static readonly Color Accent = FromHex("#FF4081");
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Gray = FromHex("#808080");
        public static readonly Color Red = new Color(1, 0, 0);
        public static readonly Color Transparent = new Color(1, 1, 1, 0);

        public static Color FromHex(string hex)
        {
            var v = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            if (hex.Length <= 7) v |= 0xFF000000;
            return new Color((v >> 16 & 255) / 255d, (v >> 8 & 255) / 255d, (v & 255) / 255d, (v >> 24) / 255d);
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public class Easing
    {
        public static readonly Easing SinIn = new Easing();
        public static readonly Easing SinOut = new Easing();
    }

    public class ImageSource
    {
        string _file;

        public static ImageSource FromFile(string file) => new ImageSource { _file = file };

        public static implicit operator ImageSource(string file) => FromFile(file);

        public override string ToString() => _file;
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Setter
    {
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

        public static implicit operator T(OnIdiom<T> onIdiom) => Device.Idiom == TargetIdiom.Tablet ? onIdiom.Tablet : onIdiom.Phone;
    }

    public class DataTemplate
    {
        readonly Func<object> _create;

        public DataTemplate(Func<object> loadTemplate)
        {
            _create = loadTemplate;
        }

        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type))
        {
        }

        protected DataTemplate()
        {
        }

        public object CreateContent() => _create();
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }
}
