/*
 * Loads the page's XAML layout, fetches its named elements, and builds the list cell template for
 * change-order line items. Each cell is a three-row display bound to the item's label texts, with
 * the line-item amount shown in the chevron through a currency converter. Resources are looked up
 * on the page first and then on the application. The named fields must be assigned before cells
 * are created, because the template reads currencySymbolLabel at that point.
 */
namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    using SyreRa.Components.RowDisplays;
    using SyreRa.UI.ContentViews;
    using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
    using SyreRa.UI.Selectors.DeadEnds;
    using Xamarin.Forms;

    public partial class AddEditChangeOrderPage
    {
        private void __InitComponentRuntime()
        {
            // The named elements exist only after the XAML is loaded, so the lookups below must
            // follow this call.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders.AddEditChangeOrderPage));
            AddEditChangeOrderContentPage = ((global::SyreRa.UI.Pages.BaseAppPage<global::SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders.IAddEditChangeOrderPageViewModel>)(this.FindByName("AddEditChangeOrderContentPage")));
            currencySymbolLabel = ((global::Xamarin.Forms.Label)(this.FindByName("currencySymbolLabel")));
            LinkToAccountingSystemLayout = ((global::Xamarin.Forms.StackLayout)(this.FindByName("LinkToAccountingSystemLayout")));
        }

        private DataTemplate CreateLineItemTemplate()
        {
            // The factory runs once per cell, so each row gets its own display, bindings and
            // resource lookups.
            return new DataTemplate(() =>
            {
                var rowDisplay = new DefaultThreeRowDisplay
                {
                    BackgroundColor = (Color)FindResource("PrimaryWhite")
                };
                rowDisplay.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, "FirstLabelText");
                rowDisplay.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, "SecondLabelText");
                rowDisplay.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, "ThirdLabelText");
                rowDisplay.SetValue(DefaultThreeRowDisplay.ShowChevronProperty, true);
                rowDisplay.SetBinding(
                    DefaultThreeRowDisplay.ChevronTextProperty,
                    new Binding(
                        "LineItemAmount",
                        converter: (IValueConverter)FindResource("CurrencyConverter"),
                        converterParameter: currencySymbolLabel));
                rowDisplay.ThirdLabelLineBreakMode = LineBreakMode.WordWrap;
                // Pins the amount to the top row when the third label wraps onto several lines.
                rowDisplay.SetValue(DefaultThreeRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                rowDisplay.SetBinding(Element.AutomationIdProperty, "ItemId");

                var layout = new StackLayout { Spacing = 0 };
                layout.Children.Add(rowDisplay);

                return new ViewCell { View = layout };
            });
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Falls back to application-wide resources when the page has no resource dictionary or
            // no entry for the key.
            return Application.Current.Resources[key];
        }
    }
}
