/*
 * Builds the row template for the spec and selection details list, a ViewCell wrapping a
 * StackLayout that holds one DefaultTwoRowDisplay bound to each row's PrimaryText, SecondaryText,
 * RightImageSource and ChevronText. Text styles are looked up by key, first in the page's
 * resources and then in the application's.
 */
using SyreRa.Components.RowDisplays;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    public partial class SpecAndSelectionDetailsPage : BaseAppPage<ISpecAndSelectionDetailsPageViewModel>
    {
        /// <summary>
        /// Loads the data template for a row
        /// </summary>
        object LoadDataTemplate()
        {
            // Each call creates a new display and cell.
            var rowDisplay = new DefaultTwoRowDisplay();
            // Binding paths are plain strings, so a misspelled or renamed row property leaves the
            // text empty instead of failing to compile.
            rowDisplay.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("PrimaryText"));
            rowDisplay.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("SecondaryText"));
            rowDisplay.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            rowDisplay.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, false);
            rowDisplay.SetValue(DefaultTwoRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
            rowDisplay.LabelsGridColumnSpan = 2;
            rowDisplay.SecondaryTextMaxLines = 2;

            rowDisplay.SetBinding(DefaultTwoRowDisplay.RightImageSourceProperty, new Binding("RightImageSource"));
            rowDisplay.RightImageWidth = 24;
            rowDisplay.RightImageHeight = 24;

            rowDisplay.PrimaryTextStyle = FindStyle("BoldTextStyle");
            rowDisplay.SecondaryTextStyle = FindStyle("SecondaryLightTextStyle");
            rowDisplay.DecorationTextStyle = FindStyle("DefaultTextStyle");
            rowDisplay.SetBinding(DefaultTwoRowDisplay.DecorationTextProperty, new Binding("ChevronText"));

            var stackLayout = new StackLayout();
            stackLayout.Children.Add(rowDisplay);

            return new ViewCell
            {
                View = stackLayout
            };
        }

        Style FindStyle(string key)
        {
            // Page resources win. If Resources is null or lacks the key, the application
            // dictionary is used, and its indexer throws when the key is missing there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;

            return (Style)Application.Current.Resources[key];
        }
    }
}
