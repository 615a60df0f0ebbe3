/*
 * Builds the list-cell template for change order line items. Each cell is a three-label row bound
 * to the item's texts, with a chevron that shows the line item amount in currency format, placed
 * in a zero-spacing stack inside a ViewCell. Colors and converters are looked up on the page
 * first, then on the application.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderDetailsPage : BaseAppPage<IChangeOrderDetailsPageViewModel>
    {
        private DataTemplate CreateLineItemTemplate()
        {
            // The factory runs for each cell created, so every cell gets its own row and its own
            // bindings.
            return new DataTemplate(() =>
            {
                var row = new DefaultThreeRowDisplay
                {
                    BackgroundColor = (Color)FindResource("PrimaryWhite"),
                    ThirdLabelLineBreakMode = LineBreakMode.WordWrap
                };
                row.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, "FirstLabelText");
                row.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, "SecondLabelText");
                row.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, "ThirdLabelText");
                row.SetValue(DefaultThreeRowDisplay.ShowChevronProperty, true);
                // The chevron shows LineItemAmount passed through CurrencyConverter, with
                // currencySymbolLabel as the converter parameter.
                row.SetBinding(DefaultThreeRowDisplay.ChevronTextProperty, new Binding(
                    "LineItemAmount",
                    converter: (IValueConverter)FindResource("CurrencyConverter"),
                    converterParameter: currencySymbolLabel));
                row.SetValue(DefaultThreeRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                // Each cell's AutomationId comes from the item's ItemId.
                row.SetBinding(Element.AutomationIdProperty, "ItemId");

                var stack = new StackLayout { Spacing = 0 };
                stack.Children.Add(row);

                return new ViewCell { View = stack };
            });
        }

        private object FindResource(string key)
        {
            // A key defined on the page takes precedence over the same key at application level.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application dictionary's indexer throws KeyNotFoundException when the key is
            // absent there too.
            return Application.Current.Resources[key];
        }
	}
}
