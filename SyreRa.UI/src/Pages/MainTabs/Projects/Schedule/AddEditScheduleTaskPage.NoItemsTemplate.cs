/*
 * Builds the placeholder cell a list shows when it has no items. The cell is a ViewCell whose
 * stack holds one label, with text bound to EmptyPlaceHolderText. The colour and text style come
 * from FindStaticResource, which searches this page and its ancestors first and then the
 * application's resources.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditScheduleTaskPage : BaseAppPage<IAddEditScheduleTaskPageViewModel>
    {
        DataTemplate CreateNoItemsTemplate()
        {
            // The factory runs each time a cell is made, so resource lookups and any
            // KeyNotFoundException happen then, not when CreateNoItemsTemplate is called.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    BackgroundColor = (Color)FindStaticResource("Color10"),
                    VerticalOptions = LayoutOptions.Start
                };

                var noItemsLabel = new Label();
                // No source is set, so the path resolves against whatever binding context the cell
                // inherits.
                noItemsLabel.SetBinding(Label.TextProperty, "EmptyPlaceHolderText");
                noItemsLabel.Margin = new Thickness(16, 10, 0, 4);
                noItemsLabel.AutomationId = "noItemsDisplay";
                noItemsLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                noItemsLabel.Style = (Style)FindStaticResource("Typo08");
                noItemsLabel.HeightRequest = 40d;
                noItemsLabel.VerticalTextAlignment = TextAlignment.Center;
                noItemsLabel.HorizontalTextAlignment = TextAlignment.Center;

                layout.Children.Add(noItemsLabel);

                return new ViewCell
                {
                    Height = 48d,
                    View = layout
                };
            });
        }

        object FindStaticResource(string key)
        {
            // The nearest element holding the key wins. Parents that are not VisualElements are
            // skipped, but the walk still continues through them.
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visualElement && visualElement.Resources != null
                    && visualElement.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }

            var application = Application.Current;
            if (application?.Resources != null && application.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            // A missing key throws instead of returning null, so the casts at the call sites never
            // see null.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
