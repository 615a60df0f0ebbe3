/*
 * Builds the cell used for each purchase order item, a one-row display bound to the item's
 * ItemType, PrimaryText and Amount, with its style and currency converter looked up first in the
 * page's resources and then in the application's.
 */
using SyreRa.Components.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Pages;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    public partial class PurchaseOrderDetailsPage : BaseAppPage<IPurchaseOrderDetailsPageViewModel>
    {
        private object CreatePurchaseOrderItemCell()
        {
            var rowDisplay = new DefaultOneRowDisplay();
            var viewCell = new ViewCell();

            rowDisplay.SetBinding(Element.AutomationIdProperty, "ItemType");
            rowDisplay.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "PrimaryText");
            rowDisplay.DecorationTextStyle = (Style)FindStaticResource("DefaultRowTitleStyle");
            rowDisplay.ShowDecorationText = true;
            rowDisplay.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.DesignMatch);
            rowDisplay.DecorationTextMargin = new Thickness(0, 0, 18, 0);
            // Amount is shown through the CurrencyConverter with CurrencyLabel as its parameter,
            // and a missing resource leaves the converter null.
            rowDisplay.SetBinding(
                DefaultOneRowDisplay.DecorationTextProperty,
                new Binding(
                    "Amount",
                    converter: (IValueConverter)FindStaticResource("CurrencyConverter"),
                    converterParameter: CurrencyLabel));

            viewCell.View = rowDisplay;
            return viewCell;
        }

        /// <summary>
        /// Page resources take precedence over application ones. When neither has the key, it
        /// returns null, so the caller's cast yields null rather than throwing.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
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
