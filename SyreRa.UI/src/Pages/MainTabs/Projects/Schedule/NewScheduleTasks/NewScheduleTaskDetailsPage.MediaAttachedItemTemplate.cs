/*
 * Builds the item template for MediaAttachedListView, which turns each attached media item into a
 * tappable two-row display inside a ViewCell. Image, text and overlay values bind to the item's
 * own properties. The tap command binds to the page's model, and the item itself is passed as the
 * command parameter. Colours and converters come from GetStaticResource, which checks the page's
 * resources before the application's.
 */
using SyreRa.UI.Pages.BaseContentPages;
using SyreRa.UI.Entities.BaseContentPages.TitledList.BaseContentPages;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.Components.RowDisplays;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;


namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewScheduleTaskDetailsPage : BaseAppPage<INewScheduleTaskDetailsPageViewModel>
    {
        void LoadDataTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets its own
            // display and its own bindings.
            MediaAttachedListView.ItemTemplate = new DataTemplate(() =>
            {
                var displayMediaItemDisplayAction = new DefaultTwoRowDisplay
                {
                    AutomationId = "displayMediaItemDisplayAction",
                    TextLayoutMargin = new Thickness(0, 10, 10, 10),
                    PrimaryTextAutomationId = "mediaAttachmentNameDisplay",
                    BackgroundColor = (Color)GetStaticResource("Color10"),
                    SecondaryTextAutomationId = "mediaDescriptionDisplay",
                    DecorationTextAutomationId = "mediaDecorationTextDisplay",
                    RightImageSource = "Chevron.png",
                    ChevronVerticalOptions = LayoutOptions.Start,
                    LabelVerticalOptions = LayoutOptions.Start,
                    PlaceholderBackgroundColor = Color.Transparent,
                    HeightRequest = 65
                };

                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty, new Binding()
                {
                    Path = "MainImageSource"
                });
                // The overlay image is not stored on the item but derived from SpecialFileType by
                // a converter taken from resources.
                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.OverlayImageSourceProperty, new Binding()
                {
                    Path = "SpecialFileType",
                    Converter = (IValueConverter)GetStaticResource("SpecialFileTypeToOverlayImageConverter")
                });
                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding()
                {
                    Path = "PrimaryText"
                });
                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding()
                {
                    Path = "SecondaryText"
                });
                // StringFormat appends the unit, so a ChevronText of 2.5 shows as "2.5 MB".
                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty, new Binding()
                {
                    StringFormat = "{0} MB",
                    Path = "ChevronText"
                });
                // The row's binding context is the media item, so the command binding names the
                // page element explicitly to reach Model.MediaAttachmentSelected.
                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.CommandProperty, new Binding
                {
                    Source = FindByName("NewScheduledTaskDetailsContentPage"),
                    Path = "Model.MediaAttachmentSelected"
                });
                // Path "." hands the bound media item itself to the command.
                displayMediaItemDisplayAction.SetBinding(DefaultTwoRowDisplay.CommandParameterProperty, new Binding
                {
                    Path = "."
                });

                // ListView templates must produce cells, so the display is wrapped in a ViewCell.
                return new ViewCell()
                {
                    View = displayMediaItemDisplayAction
                };
            });
        }

        object GetStaticResource(string key)
        {
            // Page-level resources take precedence; Application.Current.Resources is the fallback
            // when the page has none or lacks the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
