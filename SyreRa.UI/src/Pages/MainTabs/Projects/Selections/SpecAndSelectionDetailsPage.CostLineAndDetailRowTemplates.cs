/*
 * Builds, in code, the list-row templates for cost lines and detail rows, and subscribes the page
 * to search toggle and cancel events. Each template makes one DefaultOneRowDisplay per item, binds
 * its two texts by property name, and styles them through FindStyle.
 */
namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    using SyreRa.Components.RowDisplays;
    using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
    using SyreRa.UI.ViewModels.SelectionViewModels;
    using Xamarin.CommunityToolkit.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecAndSelectionDetailsPage : BaseAppPage<ISpecAndSelectionDetailsPageViewModel>
    {
        public SpecAndSelectionDetailsPage()
        {
            // Must run before the subscriptions below, because it creates the XAML-named elements
            // they use.
            InitializeComponent();
            BindingContextChanged += OnBindingContextChanged;
            SpecAndSelectionDetailsContentPage.ToggleSearch += this.ToggleSearchBar;
            SpecAndSelectionDetailsContentPage.CancelSearch += this.RefreshContent;
        }

        private DataTemplate CreateCostLineTemplate()
        {
            // The factory runs once per cell, so each row gets its own display rather than sharing
            // one view.
            return new DataTemplate(() =>
            {
                var row = new DefaultOneRowDisplay();
                // Binding paths are plain strings resolved against each item at runtime; a
                // misspelled name only leaves the text empty.
                row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "Description");
                row.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, "FormattedTotalCostLineAmount");
                row.PrimaryTextStyle = FindStyle("LightTextStyle");
                row.DecorationTextStyle = FindStyle("LightTextStyle");

                // Cost rows are wrapped in a zero-spacing StackLayout, while detail rows are set
                // directly as the cell view.
                var layout = new StackLayout { Spacing = 0 };
                layout.Children.Add(row);

                return new ViewCell { View = layout };
            });
        }

        private DataTemplate CreateDetailRowTemplate()
        {
            return new DataTemplate(() =>
            {
                var row = new DefaultOneRowDisplay();
                row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "PrimaryText");
                row.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, "ChevronText");
                row.PrimaryTextStyle = FindStyle("DefaultTextStyle");
                row.DecorationTextStyle = FindStyle("DefaultTextStyle");

                return new ViewCell { View = row };
            });
        }

        /// <summary>
        /// Page resources win over application resources for the same key; a missing key or a
        /// non-Style value returns null.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
