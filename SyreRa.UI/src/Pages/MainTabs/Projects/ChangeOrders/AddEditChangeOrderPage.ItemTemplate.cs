/*
 * Builds the list-item template for change order entries and looks up the colors it uses. For each
 * cell, the template creates a row bound to the item's description, thumbnail, type id and avatar
 * text, places it in a zero-spacing stack, and wraps that in a ViewCell. Colors come from the
 * page's resources first, then the application's.
 */
using SyreRa.Components.Enums;
using SyreRa.Components.Enums.Api;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    public partial class AddEditChangeOrderPage : BaseAppPage<IAddEditChangeOrderPageViewModel>
    {
        private DataTemplate CreateItemTemplate()
        {
            // The factory runs for every cell, so each cell gets its own row instance.
            return new DataTemplate(() =>
            {
                var row = new DefaultOneRowDisplay
                {
                    BackgroundColor = GetColorResource("Color10"),
                    ShowImageGrid = true,
                    HeightRequest = 68d,
                    ShowDecorationText = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "Description");
                // Set as a fixed value rather than bound, so every row uses the same text balance.
                row.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryOnly);
                row.SetBinding(DefaultOneRowDisplay.MainImageSourceProperty, "ThumbnailUrl");
                row.SetBinding(Element.AutomationIdProperty, "TypeId");
                row.SetBinding(DefaultOneRowDisplay.PlaceholderTextProperty, "AvatarText");

                var layout = new StackLayout { Spacing = 0d };
                layout.Children.Add(row);

                return new ViewCell { View = layout };
            });
        }

        private Color GetColorResource(string key)
        {
            // Page-level entries take precedence; a key found in neither dictionary fails at the
            // application indexer below.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }
    }
}
