/*
 * Builds a list row template for spacer cells: a 20-unit-high cell holding an empty grid colored
 * by "PrimaryWhite", resolved from page resources, then application resources, else the default
 * color.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
    {
        private DataTemplate CreateSpacerCellTemplate()
        {
            // The factory runs for each cell created, so the color lookup repeats per cell rather
            // than once.
            return new DataTemplate(() =>
            {
                var spacer = new Grid
                {
                    BackgroundColor = FindStaticColorResource("PrimaryWhite")
                };

                return new ViewCell
                {
                    Height = 20d,
                    View = spacer
                };
            });
        }

        private Color FindStaticColorResource(string key)
        {
            // A page entry under the key that isn't a Color is skipped, so the application lookup
            // still runs.
            if (Resources != null && Resources.TryGetValue(key, out var pageValue) && pageValue is Color pageColor)
            {
                return pageColor;
            }

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out var appValue) && appValue is Color appColor)
            {
                return appColor;
            }

            return Color.Default;
        }
    }
}
