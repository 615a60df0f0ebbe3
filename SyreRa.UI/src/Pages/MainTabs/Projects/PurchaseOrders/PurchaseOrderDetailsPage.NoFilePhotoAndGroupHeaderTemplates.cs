/*
 * Builds two Xamarin.Forms list templates for the purchase order details page: a single text row
 * on a colored background, and a one-row group header. Both are styled through FindStaticResource,
 * which checks the page's resources before the application's.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    public partial class PurchaseOrderDetailsPage : BaseAppPage<IPurchaseOrderDetailsPageViewModel>
    {
        private DataTemplate CreateNoFilePhotoItemsTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Margin = new Thickness(16, 0, 0, 4),
                    AutomationId = "noFilePhotoItemsDisplay",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)FindStaticResource("Typo08"),
                    HeightRequest = 40,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The path is resolved against each item's BindingContext, so the bound items need
                // a PrimaryText property.
                label.SetBinding(Label.TextProperty, "PrimaryText");

                var layout = new StackLayout
                {
                    BackgroundColor = (Color)FindStaticResource("Color10"),
                    VerticalOptions = LayoutOptions.Start
                };
                layout.Children.Add(label);

                return new ViewCell { View = layout };
            });
        }

        private DataTemplate CreateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var header = new DefaultOneRowHeaderDisplay();
                // Each group object must expose a Key property for the header text.
                header.SetBinding(DefaultOneRowHeaderDisplay.HeaderTextProperty, "Key");

                return new ViewCell { View = header };
            });
        }

        private object FindStaticResource(string key)
        {
            // When both dictionaries hold the key, the page's value wins; null comes back only if
            // neither has it.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
