/*
 * Picks the list cell for a ConversionItem. Unlocked items get a cell with the name and
 * description, and all other items get the same cell plus the price on the right. Both templates
 * are built once per selector and reused for every item.
 */
using WeltaRa.Gamma.Models;
using Xamarin.Forms;

namespace WeltaRa.Gamma.Renderers.ListView
{
    public class PurchaseDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _purchasedTemplate = new DataTemplate(() => CreateCell(false));
        private readonly DataTemplate _availableTemplate = new DataTemplate(() => CreateCell(true));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item is cast without a check, so the list must hold only ConversionItem objects
            // or this throws.
            return ((ConversionItem)item).ConversionStatus == ConversionStatus.Unlocked ? _purchasedTemplate : _availableTemplate;
        }

        private static ViewCell CreateCell(bool showPrice)
        {
            var name = new Label { TextColor = Color.Black };
            // The bindings name their properties as strings, so renaming Name, Description or
            // Price on ConversionItem breaks them silently.
            name.SetBinding(Label.TextProperty, "Name");
            var description = new Label();
            description.SetBinding(Label.TextProperty, "Description");

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5),
                Children =
                {
                    new StackLayout { Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { name, description } }
                }
            };

            if (showPrice)
            {
                var price = new Label { TextColor = ColorEx.Primary, VerticalOptions = LayoutOptions.CenterAndExpand };
                price.SetBinding(Label.TextProperty, "Price");
                layout.Children.Add(price);
            }

            return new ViewCell { View = layout };
        }
    }
}
