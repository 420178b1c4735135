/*
 * A floating action button element for XAML. It has a bindable image name, colors for the normal,
 * pressed and ripple states (all white by default), and a size that defaults to Normal. It
 * implements IButtonController, and a click reaches listeners only through SendClicked, which
 * raises Clicked with empty arguments; nothing in this class calls SendClicked itself.
 */
using System;
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.View
{
    public class FloatingActionButtonView : Xamarin.Forms.View, IButtonController
    {
        /// <summary>
        /// The image is given by name rather than as an ImageSource, and the name defaults to
        /// empty.
        /// </summary>
        public static readonly BindableProperty ImageNameProperty =
            BindableProperty.Create(nameof(ImageName), typeof(string), typeof(FloatingActionButtonView), string.Empty);

        public static readonly BindableProperty ColorNormalProperty =
            BindableProperty.Create(nameof(ColorNormal), typeof(Color), typeof(FloatingActionButtonView), Color.White);

        public static readonly BindableProperty ColorPressedProperty =
            BindableProperty.Create(nameof(ColorPressed), typeof(Color), typeof(FloatingActionButtonView), Color.White);

        public static readonly BindableProperty ColorRippleProperty =
            BindableProperty.Create(nameof(ColorRipple), typeof(Color), typeof(FloatingActionButtonView), Color.White);

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(FloatingActionButtonSize), typeof(FloatingActionButtonView), FloatingActionButtonSize.Normal);

        public string ImageName
        {
            get => (string)GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
        }

        public Color ColorNormal
        {
            get => (Color)GetValue(ColorNormalProperty);
            set => SetValue(ColorNormalProperty, value);
        }

        public Color ColorPressed
        {
            get => (Color)GetValue(ColorPressedProperty);
            set => SetValue(ColorPressedProperty, value);
        }

        public Color ColorRipple
        {
            get => (Color)GetValue(ColorRippleProperty);
            set => SetValue(ColorRippleProperty, value);
        }

        public FloatingActionButtonSize Size
        {
            get => (FloatingActionButtonSize)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public event EventHandler Clicked;

        /// <summary>
        /// Clicked is raised on the calling thread with this view as sender; with no subscribers,
        /// nothing happens.
        /// </summary>
        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
