using System.Reflection;
using SyreRa.Components.Behaviors;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.Components.Search;
using SyreRa.Components.Toolbar;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Selectors.NewScheduleTasks;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    public partial class NewScheduleTasksPage : SyreRa.UI.Pages.BaseAppPage<INewScheduleTasksPageViewModel>
    {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled) {
                var resourceLoader = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery {
                    AssemblyName = typeof(NewScheduleTasksPage).GetTypeInfo().Assembly.GetName(),
                    ResourcePath = "Pages/MainTabs/Projects/Schedule/NewScheduleTasks/NewScheduleTasksPage.xaml",
                    Instance = this,
                };
                if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoader)) {
                    __InitComponentRuntime();
                    return;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
                return;
            }

            var resources = new ResourceDictionary();

            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("NewScheduledTasksContentPage", this);
            if (StyleId == null) StyleId = "NewScheduledTasksContentPage";
            NewScheduledTasksContentPage = this;

            Resources = resources;

            var contractorPartnerItemTemplate = new DataTemplate();
            ((global::Xamarin.Forms.Internals.IDataTemplate)contractorPartnerItemTemplate).LoadTemplate = new ContractorPartnerItemTemplateLoader
            {
                parentValues = new object[] { contractorPartnerItemTemplate, resources, this },
                root = this,
            }.LoadDataTemplate;
            resources.Add("ContractorPartnerItemTemplate", contractorPartnerItemTemplate);

            var completedContractorPartnerItemTemplate = new DataTemplate();
            ((global::Xamarin.Forms.Internals.IDataTemplate)completedContractorPartnerItemTemplate).LoadTemplate = new CompletedContractorPartnerItemTemplateLoader
            {
                parentValues = new object[] { completedContractorPartnerItemTemplate, resources, this },
                root = this,
            }.LoadDataTemplate;
            resources.Add("CompletedContractorPartnerItemTemplate", completedContractorPartnerItemTemplate);

            var clientItemTemplate = new DataTemplate();
            ((global::Xamarin.Forms.Internals.IDataTemplate)clientItemTemplate).LoadTemplate = new ClientItemTemplateLoader
            {
                parentValues = new object[] { clientItemTemplate, resources, this },
                root = this,
            }.LoadDataTemplate;
            resources.Add("ClientItemTemplate", clientItemTemplate);

            var completedClientItemTemplate = new DataTemplate();
            ((global::Xamarin.Forms.Internals.IDataTemplate)completedClientItemTemplate).LoadTemplate = new CompletedClientItemTemplateLoader
            {
                parentValues = new object[] { completedClientItemTemplate, resources, this },
                root = this,
            }.LoadDataTemplate;
            resources.Add("CompletedClientItemTemplate", completedClientItemTemplate);

            var scheduleTasksGroupHeaderTemplate = new DataTemplate();
            ((global::Xamarin.Forms.Internals.IDataTemplate)scheduleTasksGroupHeaderTemplate).LoadTemplate = new ScheduleTasksGroupHeaderTemplateLoader
            {
                parentValues = new object[] { scheduleTasksGroupHeaderTemplate, resources, this },
                root = this,
            }.LoadDataTemplate;
            resources.Add("ScheduleTasksGroupHeaderTemplate", scheduleTasksGroupHeaderTemplate);

            var scheduleTaskTemplateSelector = new NewScheduleTaskTemplateSelector();
            scheduleTaskTemplateSelector.CompletedContractorTemplate = (DataTemplate)resources["CompletedContractorPartnerItemTemplate"];
            scheduleTaskTemplateSelector.CompletedPartnerTemplate = (DataTemplate)resources["CompletedContractorPartnerItemTemplate"];
            scheduleTaskTemplateSelector.CompletedClientTemplate = (DataTemplate)resources["CompletedClientItemTemplate"];
            scheduleTaskTemplateSelector.ContractorTemplate = (DataTemplate)resources["ContractorPartnerItemTemplate"];
            scheduleTaskTemplateSelector.PartnerTemplate = (DataTemplate)resources["ContractorPartnerItemTemplate"];
            scheduleTaskTemplateSelector.ClientTemplate = (DataTemplate)resources["ClientItemTemplate"];
            resources.Add("ScheduleTaskTemplate", scheduleTaskTemplateSelector);

            SetBinding(BindingContextProperty, new Binding("Model", source: this));

            var calendarToolbarItem = new HideableToolbarItem();
            calendarToolbarItem.Order = ToolbarItemOrder.Primary;
            calendarToolbarItem.SetBinding(MenuItem.IconImageSourceProperty, new Binding("Model.CalendarToolbarItemImageSource", source: this));
            calendarToolbarItem.Priority = 0;
            calendarToolbarItem.AutomationId = "CalendarViewToolbarItem";
            calendarToolbarItem.SetBinding(HideableToolbarItem.IsVisibleProperty, new Binding("Model.IsCalendarIconVisible", source: this));
            calendarToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("NavigateToScheduleCalendar"));
            ToolbarItems.Add(calendarToolbarItem);

            var addScheduleTaskToolbarItem = new HideableToolbarItem();
            addScheduleTaskToolbarItem.AutomationId = "addScheduleTaskAction";
            addScheduleTaskToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("NavigateToAddScheduleTask"));
            addScheduleTaskToolbarItem.Order = ToolbarItemOrder.Primary;
            addScheduleTaskToolbarItem.SetBinding(MenuItem.IconImageSourceProperty, new Binding("Model.AddToolbarItemImageSource", source: this));
            addScheduleTaskToolbarItem.SetBinding(HideableToolbarItem.IsVisibleProperty, new Binding("Model.CanAddScheduleTask", source: this));
            addScheduleTaskToolbarItem.Priority = 1;
            ToolbarItems.Add(addScheduleTaskToolbarItem);

            var mainGrid = new Grid();
            mainGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            mainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var searchView = new SyreRaSearchView();
            Grid.SetRow(searchView, 0);
            searchView.SetBinding(SyreRaSearchView.FilterProperty, new Binding("NavigateToFilterPage"));
            searchView.VerticalOptions = LayoutOptions.CenterAndExpand;
            searchView.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchView.CancelSearchAutomationId = "cancelScheduleSearchAction";
            searchView.SetBinding(SyreRaSearchView.ShowFilterButtonProperty, new Binding("IsFilterButtonVisible"));
            searchView.SetBinding(SyreRaSearchView.ShowCancelButtonProperty, new Binding("IsCancelButtonVisible"));
            searchView.SetBinding(SyreRaSearchView.SearchTextChangedProperty, new Binding("Search"));
            searchView.SetBinding(SyreRaSearchView.CancelSearchProperty, new Binding("CancelSearch"));
            searchView.SetBinding(SyreRaSearchView.SearchTextProperty, new Binding("SearchBarText", BindingMode.TwoWay));
            searchView.PlaceHolderText = (string)new TranslateExtension { Key = "SearchDefaultText" }.ProvideValue(null);
            searchView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsScheduleListEmpty", converter: (IValueConverter)Application.Current.Resources["BoolToInvertBool"]));
            searchView.SetValue(SyreRaSearchView.ShowSearchButtonsProperty, true);
            mainGrid.Children.Add(searchView);

            var filteredHeaderDisplay = new DefaultOneRowHeaderDisplay();
            filteredHeaderDisplay.SetBinding(DefaultOneRowHeaderDisplay.HeaderTextProperty, new Binding("SelectedTaskFilterText"));
            filteredHeaderDisplay.HeaderTextAutomationId = "filteredHeaderDisplay";
            filteredHeaderDisplay.SetValue(DefaultOneRowHeaderDisplay.HeaderTextFontFamilyProperty, "Inter-Regular");
            Grid.SetRow(filteredHeaderDisplay, 1);
            filteredHeaderDisplay.HeightRequest = 40d;
            filteredHeaderDisplay.VerticalOptions = LayoutOptions.End;
            mainGrid.Children.Add(filteredHeaderDisplay);

            var draftBannerGrid = new Grid();
            draftBannerGrid.BackgroundColor = (Color)Application.Current.Resources["Color23"];
            draftBannerGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            draftBannerGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(draftBannerGrid, 2);
            draftBannerGrid.HeightRequest = 65d;
            draftBannerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsScheduleInDraftMode", source: this));

            var draftBannerLabel = new Label();
            draftBannerLabel.Text = (string)new TranslateExtension { Key = "ScheduleInDraftBannerText" }.ProvideValue(null);
            draftBannerLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            draftBannerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            draftBannerLabel.Margin = new Thickness(10d, 0d, 10d, 0d);
            draftBannerLabel.AutomationId = "draftModeBannerDisplay";
            draftBannerLabel.HorizontalTextAlignment = TextAlignment.Center;
            draftBannerLabel.VerticalTextAlignment = TextAlignment.Center;
            draftBannerLabel.FontSize = 14d;
            draftBannerLabel.TextColor = (Color)Application.Current.Resources["Color10"];
            draftBannerGrid.Children.Add(draftBannerLabel);
            mainGrid.Children.Add(draftBannerGrid);

            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 3);
            refreshView.IsEnabled = true;
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));
            refreshView.VerticalOptions = LayoutOptions.FillAndExpand;
            refreshView.HorizontalOptions = LayoutOptions.FillAndExpand;

            var refreshBehavior = new EventToCommandBehavior();
            refreshBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Refreshing");
            refreshBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("RefreshScheduleTasks"));
            refreshView.Behaviors.Add(refreshBehavior);

            var scheduleTasksList = new CollectionView();
            scheduleTasksList.AutomationId = "scheduleTasksList";
            scheduleTasksList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ScheduleTasksDisplayList"));
            scheduleTasksList.ItemTemplate = (DataTemplate)resources["ScheduleTaskTemplate"];
            scheduleTasksList.GroupHeaderTemplate = (DataTemplate)resources["ScheduleTasksGroupHeaderTemplate"];
            scheduleTasksList.IsGrouped = true;
            scheduleTasksList.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
            refreshView.Content = scheduleTasksList;
            mainGrid.Children.Add(refreshView);

            var noResultsView = new DefaultNoSearchResultsStateView();
            noResultsView.AutomationId = "noResultsFoundView";
            noResultsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNoResultsScreenVisible"));
            Grid.SetRow(noResultsView, 3);
            mainGrid.Children.Add(noResultsView);

            var templatedContentView = new TemplatedContentView();
            templatedContentView.Content = mainGrid;
            Content = templatedContentView;
        }
    }
}
