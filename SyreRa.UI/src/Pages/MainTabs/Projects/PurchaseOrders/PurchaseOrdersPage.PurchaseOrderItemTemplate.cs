/*
 * Builds the row template for the purchase order list: each item becomes a 60-unit cell holding a
 * two-row display whose texts, total, automation id and tap command are bound to the item. Styles
 * and the currency converter are looked up in the page's resources first, then the application's.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrdersPage : BaseAppPage<IPurchaseOrdersPageViewModel>
    {
        private DataTemplate CreatePurchaseOrderItemTemplate()
        {
            // The factory runs for each cell created, so every row gets its own display and
            // bindings.
            return new DataTemplate(() =>
            {
                var viewCell = new ViewCell
                {
                    Height = 60d
                };

                var rowDisplay = new DefaultTwoRowDisplay
                {
                    BackgroundColor = (Color)GetStaticResource("Color10")
                };

                rowDisplay.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("FirstLabelText"));
                rowDisplay.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("ThirdLabelText"));
                rowDisplay.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, false);
                rowDisplay.SetBinding(Element.AutomationIdProperty, new Binding("ItemId"));
                // The total is formatted by the currency converter, which receives the element
                // named CurrencyLabel as its parameter.
                rowDisplay.SetBinding(
                    DefaultTwoRowDisplay.DecorationTextProperty,
                    new Binding(
                        "PurchaseOrderTotal",
                        converter: (IValueConverter)GetStaticResource("CurrencyConverter"),
                        converterParameter: FindByName("CurrencyLabel")));
                rowDisplay.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                rowDisplay.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
                rowDisplay.DecorationTextStyle = (Style)GetStaticResource("DefaultRowTitleStyle");
                rowDisplay.DecorationLayoutMargin = new Thickness(20d, 0d, 0d, 0d);
                // The command is taken from the page named PurchaseOrdersContentPage, because each
                // cell's binding context is its item. The next binding passes the whole item, so
                // the command receives the tapped purchase order.
                rowDisplay.SetBinding(
                    DefaultTwoRowDisplay.CommandProperty,
                    new Binding("Model.NavigateToPurchaseOrderDetails", source: FindByName("PurchaseOrdersContentPage")));
                rowDisplay.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, new Binding("."));

                viewCell.View = rowDisplay;
                return viewCell;
            });
        }

        /// <summary>
        /// Page entries override application entries with the same key. The application
        /// dictionary's indexer throws if neither holds the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
