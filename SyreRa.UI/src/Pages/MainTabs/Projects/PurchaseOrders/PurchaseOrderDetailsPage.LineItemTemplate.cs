/*
 * Builds the row template for purchase order line items: a two-line display bound to each item's
 * text and amount, with a chevron. Tapping a row runs a navigation command from the content page's
 * model, with the item as its parameter. Resources are looked up in the page first, then in the
 * application.
 */
using SyreRa.Components.Chat;
using SyreRa.Components.DataEntry;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    public partial class PurchaseOrderDetailsPage : BaseAppPage<IPurchaseOrderDetailsPageViewModel>
    {
        private DataTemplate CreateLineItemTemplate()
        {
            // Runs once for each cell the list creates, so every cell gets its own row control.
            return new DataTemplate(() =>
            {
                var row = new DefaultTwoRowDisplay();
                row.SetBinding(Element.AutomationIdProperty, "ItemId");
                row.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, "PrimaryText");
                row.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, "SecondaryText");
                row.DecorationTextStyle = (Style)FindResource("DefaultRowTitleStyle");
                row.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                row.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, false);
                row.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                row.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
                // CurrencyLabel goes to the converter as its parameter.
                row.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty,
                    new Binding("Amount",
                        converter: (IValueConverter)FindResource("CurrencyConverter"),
                        converterParameter: CurrencyLabel));
                // The source is the content page rather than the row's item, because the command
                // lives on the page's model.
                row.SetBinding(DefaultTwoRowDisplay.CommandProperty,
                    new Binding("Model.NavigateToViewAddEditPurchaseOrderLineItem",
                        source: PurchaseOrderDetailsContentPage));
                // "." passes the tapped line item itself.
                row.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, ".");

                return new ViewCell { View = row };
            });
        }

        private object FindResource(string key)
        {
            object value;
            // Page keys shadow application keys with the same name, and null is returned when
            // neither holds the key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
