/*
 * Builds the selection option details page and supplies two list row templates: one shows a cost
 * line's description with its formatted total amount, the other shows primary text with chevron
 * text. Both templates create a DefaultOneRowDisplay for each cell and bind it by property name to
 * the item in that cell. Their styles come from FindStyle, which checks the page's resources
 * before the application's.
 */
using System;
using System.ComponentModel;
using SyreRa.Components.RowDisplays;
using SyreRa.Components.SyncFusionControls;
using SyreRa.Components.SyncfusionTabs;
using SyreRa.Components.Toolbar;
using SyreRa.Services;
using SyreRa.UI.Assets;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionOptionDetailsPage : BaseAppPage<ISelectionOptionDetailsPageViewModel>
    {
        #region Construction

        public SelectionOptionDetailsPage()
        {
            try
            {
                // A failure while loading the XAML is logged and then rethrown, so the page still
                // fails to construct.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                NLog.LogManager.GetCurrentClassLogger().Error(ex);
                throw;
            }
        }

        #endregion

        #region Data templates

        /// <summary>
        /// Each read of this property returns a new DataTemplate, whose factory runs once for every
        /// cell the list creates.
        /// </summary>
        private DataTemplate CostLineTemplate => new DataTemplate(() =>
        {
            var row = new DefaultOneRowDisplay
            {
                PrimaryTextStyle = FindStyle("LightTextStyle"),
                Padding = new Thickness(6, 0, 6, 0),
                DecorationTextStyle = FindStyle("LightTextStyle")
            };
            // These paths are strings resolved at runtime against each bound item, not checked at
            // compile time.
            row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "Description");
            row.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, "FormattedTotalCostLineAmount");

            var layout = new StackLayout { Spacing = 0 };
            layout.Children.Add(row);

            return new ViewCell { View = layout };
        });

        private DataTemplate DetailRowTemplate => new DataTemplate(() =>
        {
            var row = new DefaultOneRowDisplay
            {
                Padding = new Thickness(6, 0, 6, 0),
                PrimaryTextStyle = FindStyle("DefaultTextStyle"),
                DecorationTextStyle = FindStyle("DefaultTextStyle")
            };
            row.SetBinding(DefaultOneRowDisplay.PrimaryTextProperty, "PrimaryText");
            row.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, "ChevronText");

            // Unlike the cost line template, this row is the cell's view directly, with no
            // wrapping StackLayout.
            return new ViewCell { View = row };
        });

        private Style FindStyle(string key)
        {
            // A match in the page resources wins even if it is not a Style: the cast then yields
            // null and the application resources are not checked.
            if (Resources.TryGetValue(key, out var value))
                return value as Style;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;

            return null;
        }

        #endregion
    }
}
