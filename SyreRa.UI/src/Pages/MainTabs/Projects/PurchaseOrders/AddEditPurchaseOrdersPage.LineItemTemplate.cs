/*
 * Builds the list-row template for purchase order line items: each row is a two-line display bound
 * to the item's text, amount and id, inside a 60-unit cell. Tapping a row runs a navigation
 * command from the page model, passing the item's temporary id. The amount is formatted by a
 * currency converter looked up first in page resources, then in application resources.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPurchaseOrdersPage : BaseAppPage<IAddEditPurchaseOrderPageViewModel>
    {
        public AddEditPurchaseOrdersPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateLineItemTemplate()
        {
            // The factory runs for each cell created, so every cell gets its own row and bindings.
            return new DataTemplate(() =>
            {
                var row = new DefaultTwoRowDisplay
                {
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                row.SetBinding(Element.AutomationIdProperty, "ItemId");
                row.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, "PrimaryText");
                row.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, "SecondaryText");
                row.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, false);
                row.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                row.SetValue(DefaultTwoRowDisplay.RightImageSourceProperty, "Chevron.png");
                row.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty,
                    new Binding("Amount", converter: FindCurrencyConverter(), converterParameter: CurrencyLabel));
                // The explicit source makes the path resolve against the content page rather than
                // the line item in the row's binding context.
                row.SetBinding(DefaultTwoRowDisplay.CommandProperty,
                    new Binding("Model.NavigateToViewAddEditPurchaseOrderLineItem", source: AddEditPurchaseOrdersContentPage));
                row.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, "TempUniqueId");

                return new ViewCell
                {
                    Height = 60d,
                    View = row
                };
            });
        }

        private IValueConverter FindCurrencyConverter()
        {
            // A page entry that is not a converter yields null without falling back to the
            // application. A null converter leaves the amount unconverted.
            if (Resources != null && Resources.TryGetValue("CurrencyConverter", out var converter))
            {
                return converter as IValueConverter;
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue("CurrencyConverter", out var appConverter))
            {
                return appConverter as IValueConverter;
            }

            return null;
        }
    }
}
