/*
 * Builds the list cell template for an "add line item" row: a full-width styled button inside a
 * stack layout, wrapped in a fixed-height view cell. The button's command is bound to the page's
 * view model, and styles and colors are looked up in the page resources first, then in the
 * application resources.
 */
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPurchaseOrdersPage : BaseAppPage<IAddEditPurchaseOrderPageViewModel>
    {
        private DataTemplate CreateAddLineItemTemplate()
        {
            // The factory runs each time a cell is created, so each cell gets its own button and
            // layout.
            return new DataTemplate(() =>
            {
                var addLineItemButton = new Button
                {
                    Style = (Style)FindResource("FilterButtonStyle"),
                    Text = (string)new TranslateExtension { Key = "AddLineItem" }.ProvideValue(null),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = (Color)FindResource("Color10"),
                    HeightRequest = 50d,
                    AutomationId = "addLineItemAction"
                };
                // The binding source is the page rather than the cell's BindingContext, so the
                // command resolves through the page's Model whatever item the cell holds.
                addLineItemButton.SetBinding(Button.CommandProperty, new Binding("Model.NavigateToAddPurchaseOrderLineItem", source: this));

                var layout = new StackLayout
                {
                    BackgroundColor = (Color)FindResource("Color10"),
                    VerticalOptions = LayoutOptions.Start
                };
                layout.Children.Add(addLineItemButton);

                return new ViewCell
                {
                    Height = 50d,
                    View = layout
                };
            });
        }

        /// <summary>
        /// Page resources win over application resources for the same key; null is returned when
        /// neither holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
