/*
 * Builds the projects page entirely in code. It registers converters and the item and group-header
 * templates as resources, then lays out a two-row grid: a search view in row 0, and in row 1 a
 * grouped, pull-to-refresh list overlaid by the empty-state layout and the no-results view. Each
 * binding uses the page itself as its source and reads through its Model path. Both the event
 * handler and Cleanup route to PageCleanUp.
 */
using System;
using SyreRa.Components.Behaviors;
using SyreRa.Components.Converters;
using SyreRa.Components.Effects;
using SyreRa.Components.EventArguments;
using SyreRa.Components.ListViews;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.Search;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
    /// <summary>
    /// Projects Page class.
    /// </summary>
    public sealed partial class ProjectsPage : BaseAppPage<IProjectsPageViewModel>
    {
        /// <summary>
        /// Gets a value representing the item destroyed.
        /// </summary>
        public object ItemDestroyed { get; private set; }

        /// <summary>
        /// Handles the <see cref="E:ItemDestroyed" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnItemDestroyed(object sender, EventArgs e)
        {
            // The event handler shares the public cleanup path instead of repeating it.
            Cleanup();
        }

        /// <summary>
        /// Cleans the page up as DisposePage does.
        /// </summary>
        public void Cleanup()
        {
            // All cleanup work is delegated to PageCleanUp.
            PageCleanUp();
        }

        /// <summary>
        /// Builds the page layout.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("SecondaryTextToPrimaryTextVerticalOptionsConverter", new TextToCustomValueConverter
            {
                EmptyTextValue = new LayoutOptions(LayoutAlignment.Center, false),
                PopulatedTextValue = new LayoutOptions(LayoutAlignment.End, false),
            });
            resources.Add("SecondaryTextToRowSpanConverter", new TextToCustomValueConverter
            {
                PopulatedTextValue = "1",
                EmptyTextValue = "2",
            });
            resources.Add("ProjectsItemTemplate", LoadDataTemplate());
            resources.Add("ProjectsGroupHeaderTemplate", new DataTemplate(new GroupHeaderTemplate { root = this }.LoadDataTemplate));
            Resources = resources;

            Title = Translate("Projects");

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var searchView = new SyreRaSearchView
            {
                AutomationId = "projectSearchAction",
            };
            searchView.SetBinding(SyreRaSearchView.CancelSearchProperty, new Binding("Model.CancelSearch", source: this));
            searchView.CancelSearchAutomationId = "cancelProjectSearchAction";
            searchView.SetBinding(SyreRaSearchView.FilterProperty, new Binding("Model.NavigateToFilter", source: this));
            Grid.SetRow(searchView, 0);
            Grid.SetColumn(searchView, 0);
            searchView.SetBinding(SyreRaSearchView.SearchTextProperty, new Binding("Model.SearchText", BindingMode.TwoWay, source: this));
            searchView.SearchTextAutomationId = "projectSearchEntry";
            searchView.SetBinding(SyreRaSearchView.SearchTextChangedProperty, new Binding("Model.TextChanged", source: this));
            searchView.SetBinding(SyreRaSearchView.ShowCancelButtonProperty, new Binding("Model.ShowCancel", source: this));
            searchView.SetBinding(
                SyreRaSearchView.ShowFilterButtonProperty,
                new Binding("Model.ShowCancel", converter: (IValueConverter)Application.Current.Resources["BoolToInvertBool"], source: this));
            searchView.SetValue(SyreRaSearchView.ShowSearchButtonsProperty, true);
            grid.Children.Add(searchView);

            var listView = new ScrollDetectingListView(ListViewCachingStrategy.RecycleElement);
            listView.SetValue(ListViewSeparator.SeparatorMarginProperty, new Thickness(0));
            Grid.SetRow(listView, 1);
            listView.GroupHeaderTemplate = (DataTemplate)resources["ProjectsGroupHeaderTemplate"];
            listView.HasUnevenRows = true;
            listView.IsGroupingEnabled = true;
            listView.IsPullToRefreshEnabled = true;
            listView.SetBinding(ListView.IsRefreshingProperty, new Binding("Model.IsRefreshing", source: this));
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("Model.Projects", source: this));
            listView.ItemTemplate = (DataTemplate)resources["ProjectsItemTemplate"];
            listView.SetBinding(ListViewCommand.CommandProperty, new Binding("Model.NavigateToProjectDetails", source: this));
            listView.SetBinding(ListView.RefreshCommandProperty, new Binding("Model.RefreshData", source: this));
            listView.Scrolled += OnListViewScrolled;
            listView.Style = (Style)Application.Current.Resources["DefaultListViewStyle"];
            listView.Effects.Add(new ListViewSeparatorEffect());
            listView.Effects.Add(new DismissKeyboardOnInteractionEffect());
            grid.Children.Add(listView);

            var noProjectsLayout = new AbsoluteLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["PrimaryWhite"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRow(noProjectsLayout, 1);
            noProjectsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.ShowNoProjectsScreen", source: this));
            noProjectsLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var noProjectsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
            };
            AbsoluteLayout.SetLayoutBounds(noProjectsStack, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(noProjectsStack, AbsoluteLayoutFlags.PositionProportional);

            var projectIcon = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://SyreRa.UI.Resources.icon-project.svg"),
                WidthRequest = 72,
                HeightRequest = 72,
                HorizontalOptions = LayoutOptions.Center,
            };
            noProjectsStack.Children.Add(projectIcon);

            var noProjectsTitle = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 8, 0, 0),
                Style = (Style)Application.Current.Resources["BoldTitleStyle"],
                Text = Translate("NoProjectsYet"),
            };
            noProjectsStack.Children.Add(noProjectsTitle);

            var noProjectsSubtitle = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(47, 8),
                Style = (Style)Application.Current.Resources["ErrorSubtitleStyle"],
                Text = Translate("AddProjectToSeeIt"),
            };
            noProjectsStack.Children.Add(noProjectsSubtitle);

            noProjectsLayout.Children.Add(noProjectsStack);
            grid.Children.Add(noProjectsLayout);

            var noSearchResultsView = new DefaultNoSearchResultsStateView
            {
                AutomationId = "noResultsFoundView",
            };
            noSearchResultsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.ShowNoResultsScreen", source: this));
            Grid.SetRow(noSearchResultsView, 1);
            grid.Children.Add(noSearchResultsView);

            var templatedContentView = new TemplatedContentView
            {
                Content = grid,
            };

            Content = templatedContentView;
        }

        /// <summary>
        /// Translates the given resource key.
        /// </summary>
        /// <param name="key">The resource key.</param>
        /// <returns>The translated text.</returns>
        private static string Translate(string key)
        {
            // A new TranslateExtension is built for each key, and ProvideValue is called with no
            // service provider. The page title and the empty-state labels use this.
            return (string)new TranslateExtension { Key = key }.ProvideValue(null);
        }
    }
}
