// Stand-in for Xamarin.Forms: the views. They hold their values; nothing is measured or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public interface IButtonController
    {
        void SendClicked();
    }

    public class VisualElement : BindableObject
    {
        Style _style;

        public bool IsVisible { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public Color BackgroundColor { get; set; } = Color.Default;
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        /// <summary>
        /// Setters are copied once, by reflection, onto CLR properties when the style is set;
        /// TargetType is not checked and nothing is reapplied later.
        /// </summary>
        public Style Style
        {
            get => _style;
            set
            {
                _style = value;
                foreach (var setter in value.Setters)
                {
                    var property = GetType().GetProperty(setter.Property);
                    property.SetValue(this, XamlLoader.ConvertTo(setter.Value, property.PropertyType));
                }
            }
        }

        /// <summary>
        /// Returns IsVisible; no platform focus is requested.
        /// </summary>
        public bool Focus() => IsVisible;
    }

    public class TapGestureRecognizer : BindableObject
    {
        public event EventHandler Tapped;

        internal void SendTapped(View view) => Tapped?.Invoke(view, EventArgs.Empty);
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public Thickness Margin { get; set; }
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    /// <summary>
    /// Removing or clearing leaves the old child's Parent set, unlike Xamarin.Forms, which clears
    /// it.
    /// </summary>
    class ChildList<T> : Collection<T> where T : BindableObject
    {
        readonly BindableObject _owner;

        public ChildList(BindableObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item) => base.InsertItem(index, _owner.Adopt(item));

        protected override void SetItem(int index, T item) => base.SetItem(index, _owner.Adopt(item));
    }

    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    public class Layout<T> : Layout where T : View
    {
        public Layout()
        {
            Children = new ChildList<T>(this);
        }

        public IList<T> Children { get; }

        internal override IEnumerable<BindableObject> LogicalChildren => Children;
    }

    public class StackLayout : Layout<View>
    {
        public double Spacing { get; set; } = 6;
        public StackOrientation Orientation { get; set; }
    }

    public class AbsoluteLayout : Layout<View>
    {
        static readonly BindableProperty LayoutBoundsProperty = BindableProperty.Create("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout));
        static readonly BindableProperty LayoutFlagsProperty = BindableProperty.Create("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout));

        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);

        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
    }

    public class ContentView : Layout
    {
        View _content;

        public View Content
        {
            get => _content;
            set => _content = Adopt(value);
        }

        internal override IEnumerable<BindableObject> LogicalChildren => new[] { Content };
    }

    public class Frame : ContentView
    {
        public Color OutlineColor { get; set; } = Color.Default;
        public bool HasShadow { get; set; } = true;
    }

    public class ScrollView : ContentView
    {
        public ScrollOrientation Orientation { get; set; }
    }

    public class Span
    {
        public string Text { get; set; }
        public FontAttributes FontAttributes { get; set; }
    }

    public class FormattedString
    {
        public IList<Span> Spans { get; } = new List<Span>();

        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
    }

    public class Label : View
    {
        /// <summary>
        /// The only public BindableProperty among these views; the other properties are plain and
        /// raise no PropertyChanged.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public FormattedString FormattedText { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
    }

    public class Entry : View
    {
        /// <summary>
        /// Plain property: no TextChanged event and no binding back to a source.
        /// </summary>
        public string Text { get; set; }
    }

    public class Button : View, IButtonController
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public Color BorderColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Button));
        public double BorderWidth { get; set; }
        public int BorderRadius { get; set; }

        public event EventHandler Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : View
    {
        /// <summary>
        /// Not clamped; Xamarin.Forms coerces Progress into 0 to 1, so 1.5 stays 1.5 here.
        /// </summary>
        public double Progress { get; set; }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
    }

    public class BoxView : View
    {
    }

    public class Cell : BindableObject
    {
    }

    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set => _view = Adopt(value);
        }

        internal override IEnumerable<BindableObject> LogicalChildren => new[] { View };
    }

    public class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// group is dropped; Xamarin.Forms keeps it as Group.
        /// </summary>
        public ItemTappedEventArgs(object group, object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    public class ListView : View
    {
        Dictionary<object, Cell> _cells = new Dictionary<object, Cell>();
        object _header;

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public object SelectedItem { get; set; }
        public int RowHeight { get; set; } = -1;
        public bool HasUnevenRows { get; set; }
        public SeparatorVisibility SeparatorVisibility { get; set; }

        public object Header
        {
            get => _header;
            set => _header = value is BindableObject b ? Adopt(b) : value;
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        // One cell per item of ItemsSource, made from the template when the item first shows.
        internal List<Cell> Cells
        {
            get
            {
                var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                // Equal items share one cell and its BindingContext, where Xamarin.Forms gives
                // each row its own.
                _cells = items.Distinct().ToDictionary(i => i, i => _cells.TryGetValue(i, out var cell) ? cell : MakeCell(i));
                return items.Select(i => _cells[i]).ToList();
            }
        }

        /// <summary>
        /// Needs an ItemTemplate: there is no default TextCell showing the item's ToString as in
        /// Xamarin.Forms.
        /// </summary>
        Cell MakeCell(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var cell = Adopt((Cell)template.CreateContent());
            cell.BindingContext = item;
            return cell;
        }

        internal void SendItemTapped(object item)
        {
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
        }

        internal override IEnumerable<BindableObject> LogicalChildren => new[] { Header as BindableObject }.Concat(_cells.Values);
    }
}
