/*
 * Builds the purchase orders page in code: template selectors, a toolbar action, and a grid whose
 * search, header and grouped list hide when IsPurchaseOrderListEmpty is true, showing the
 * empty-state view instead.
 */
using SyreRa.Components.EmptyStates;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.Components.Search;
using SyreRa.Components.Toolbar;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.General;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Selectors;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchaseOrdersPage : BaseAppPage<IPurchaseOrdersPageViewModel>
	{
		private PurchaseOrdersPage PurchaseOrdersContentPage;
		private Label CurrencyLabel;

		private void InitializeComponent()
		{
			CurrencyLabel = new Label();
			PurchaseOrdersContentPage = this;

			INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("PurchaseOrdersContentPage", this);
			if (StyleId == null)
				StyleId = "PurchaseOrdersContentPage";
			nameScope.RegisterName("CurrencyLabel", CurrencyLabel);
			if (CurrencyLabel.StyleId == null)
				CurrencyLabel.StyleId = "CurrencyLabel";

			var resources = new ResourceDictionary();
			Resources = resources;

			var declinedAndVoidedGroupHeaderLoader = new DeclinedAndVoidedGroupHeaderTemplateLoader();
			var declinedAndVoidedGroupHeaderTemplate = new DataTemplate(declinedAndVoidedGroupHeaderLoader.LoadDataTemplate);
			declinedAndVoidedGroupHeaderLoader.parentValues = new object[] { declinedAndVoidedGroupHeaderTemplate, resources, this };
			declinedAndVoidedGroupHeaderLoader.root = this;
			resources.Add("DeclinedAndVoidedGroupHeaderTemplate", declinedAndVoidedGroupHeaderTemplate);

			var emptyItemLoader = new EmptyItemTemplateLoader();
			var emptyItemTemplate = new DataTemplate(emptyItemLoader.LoadDataTemplate);
			emptyItemLoader.parentValues = new object[] { emptyItemTemplate, resources, this };
			emptyItemLoader.root = this;
			resources.Add("EmptyItemTemplate", emptyItemTemplate);

			var threeRowDisplayLoader = new ThreeRowDisplayTemplateLoader();
			var threeRowDisplayTemplate = new DataTemplate(threeRowDisplayLoader.LoadDataTemplate);
			threeRowDisplayLoader.parentValues = new object[] { threeRowDisplayTemplate, resources, this };
			threeRowDisplayLoader.root = this;
			resources.Add("ThreeRowDisplayTemplate", threeRowDisplayTemplate);

			var twoRowDisplayLoader = new TwoRowDisplayTemplateLoader();
			var twoRowDisplayTemplate = new DataTemplate(twoRowDisplayLoader.LoadDataTemplate);
			twoRowDisplayLoader.parentValues = new object[] { twoRowDisplayTemplate, resources, this };
			twoRowDisplayLoader.root = this;
			resources.Add("TwoRowDisplayTemplate", twoRowDisplayTemplate);

			var groupHeaderTemplateSelector = new PurchaseOrderListGroupHeaderTemplateSelector
			{
				DeclinedAndVoidedTemplate = declinedAndVoidedGroupHeaderTemplate,
				EmptyHeaderTemplate = emptyItemTemplate
			};
			resources.Add("GroupHeaderTemplateSelector", groupHeaderTemplateSelector);

			var itemTemplateSelector = new PurchaseOrderListItemTemplateSelector
			{
				ThreeRowDisplayTemplate = threeRowDisplayTemplate,
				TwoRowDisplayTemplate = twoRowDisplayTemplate
			};
			resources.Add("ItemTemplateSelector", itemTemplateSelector);

			SetBinding(BindingContextProperty, new Binding("Model", source: this));

			var addPurchaseOrderToolbarItem = new HideableToolbarItem();
			addPurchaseOrderToolbarItem.AutomationId = "addPurchaseOrderAction";
			addPurchaseOrderToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("NavigateToAddPurchaseOrder"));
			addPurchaseOrderToolbarItem.Order = ToolbarItemOrder.Primary;
			addPurchaseOrderToolbarItem.SetBinding(MenuItem.IconImageSourceProperty, new Binding("Model.AddPurchaseOrderToolbarItemImageSource", source: this));
			addPurchaseOrderToolbarItem.SetBinding(HideableToolbarItem.IsVisibleProperty, new Binding("Model.CanAddPurchaseOrder", source: this));
			addPurchaseOrderToolbarItem.Priority = 1;
			ToolbarItems.Add(addPurchaseOrderToolbarItem);

			var grid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			Grid.SetRow(CurrencyLabel, 0);
			CurrencyLabel.IsVisible = false;
			CurrencyLabel.SetBinding(Label.TextProperty, new Binding("UserCurrencySymbol"));
			grid.Children.Add(CurrencyLabel);

			var searchView = new SyreRaSearchView();
			Grid.SetRow(searchView, 0);
			searchView.SetBinding(SyreRaSearchView.FilterProperty, new Binding("NavigateToFilterPage"));
			searchView.VerticalOptions = LayoutOptions.CenterAndExpand;
			searchView.HorizontalOptions = LayoutOptions.FillAndExpand;
			searchView.CancelSearchAutomationId = "cancelPurchaseOrdersSearchAction";
			searchView.SetBinding(SyreRaSearchView.ShowFilterButtonProperty, new Binding("IsFilterButtonVisible"));
			searchView.SetBinding(SyreRaSearchView.ShowCancelButtonProperty, new Binding("IsCancelButtonVisible"));
			searchView.SetBinding(SyreRaSearchView.SearchTextChangedProperty, new Binding("Search"));
			searchView.SetBinding(SyreRaSearchView.CancelSearchProperty, new Binding("CancelSearch"));
			searchView.SetBinding(SyreRaSearchView.SearchTextProperty, new Binding("SearchBarText", BindingMode.TwoWay));
			searchView.PlaceHolderText = Translate("SearchDefaultText");
			searchView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPurchaseOrderListEmpty", converter: (IValueConverter)FindResource("BoolToInvertBool")));
			searchView.SetValue(SyreRaSearchView.ShowSearchButtonsProperty, true);
			grid.Children.Add(searchView);

			var filteredHeaderDisplay = new DefaultOneRowHeaderDisplay();
			filteredHeaderDisplay.SetBinding(DefaultOneRowHeaderDisplay.HeaderTextProperty, new Binding("PurchaseOrdersFilteredByText"));
			filteredHeaderDisplay.HeaderTextAutomationId = "filteredHeaderDisplay";
			Grid.SetRow(filteredHeaderDisplay, 1);
			filteredHeaderDisplay.SetValue(DefaultOneRowHeaderDisplay.HeaderTextFontFamilyProperty, "Inter-Regular");
			filteredHeaderDisplay.MinimumHeightRequest = 40d;
			filteredHeaderDisplay.HeaderLabelLineBreakMode = LineBreakMode.WordWrap;
			filteredHeaderDisplay.VerticalOptions = LayoutOptions.EndAndExpand;
			filteredHeaderDisplay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPurchaseOrderListEmpty", converter: (IValueConverter)FindResource("BoolToInvertBool")));
			grid.Children.Add(filteredHeaderDisplay);

			var purchaseOrdersList = new ListView(ListViewCachingStrategy.RecycleElement);
			purchaseOrdersList.AutomationId = "purchaseOrdersList";
			purchaseOrdersList.VerticalOptions = LayoutOptions.FillAndExpand;
			purchaseOrdersList.HorizontalOptions = LayoutOptions.FillAndExpand;
			purchaseOrdersList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("PurchaseOrdersDisplayList"));
			purchaseOrdersList.HasUnevenRows = true;
			Grid.SetRow(purchaseOrdersList, 2);
			purchaseOrdersList.IsGroupingEnabled = true;
			purchaseOrdersList.GroupHeaderTemplate = groupHeaderTemplateSelector;
			purchaseOrdersList.IsPullToRefreshEnabled = true;
			purchaseOrdersList.SetBinding(ListView.IsRefreshingProperty, new Binding("IsRefreshing"));
			purchaseOrdersList.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshPurchaseOrdersDisplayList"));
			purchaseOrdersList.Style = (Style)FindResource("DefaultListViewStyle");
			purchaseOrdersList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPurchaseOrderListEmpty", converter: (IValueConverter)FindResource("BoolToInvertBool")));
			purchaseOrdersList.ItemTemplate = itemTemplateSelector;
			grid.Children.Add(purchaseOrdersList);

			var noResultsView = new DefaultNoSearchResultsStateView();
			noResultsView.AutomationId = "noResultsFoundView";
			noResultsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNoResultsScreenVisible"));
			Grid.SetRow(noResultsView, 2);
			grid.Children.Add(noResultsView);

			var emptyStateView = new DefaultListEmptyStateView();
			Grid.SetRow(emptyStateView, 2);
			emptyStateView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsPurchaseOrderListEmpty", source: this));
			emptyStateView.SetValue(DefaultListEmptyStateView.IconImageSourceProperty, "PurchaseOrdersLarge.png");
			emptyStateView.SetBinding(DefaultListEmptyStateView.DescriptionProperty, new Binding("Model.NoPurchaseOrdersTextByProjectStatus", source: this));
			emptyStateView.ActionButtonText = Translate("CreatePurchaseOrder");
			emptyStateView.SetBinding(DefaultListEmptyStateView.CommandProperty, new Binding("Model.NavigateToAddPurchaseOrder", source: this));
			emptyStateView.SetBinding(DefaultListEmptyStateView.IsActionButtonVisibleProperty, new Binding("Model.CanAddPurchaseOrder", source: this));
			emptyStateView.SetValue(DefaultListEmptyStateView.ActionButtonAutomationIdProperty, "createPurchaseOrderAction");
			emptyStateView.SetValue(DefaultListEmptyStateView.DescriptionLabelAutomationIdProperty, "noPurchaseOrdersLabelDisplay");
			emptyStateView.SetValue(DefaultListEmptyStateView.IconImageAutomationIdProperty, "noPurchaseOrdersImageDisplay");
			emptyStateView.AutomationId = "noPurchaseOrdersListSectionDisplay";
			grid.Children.Add(emptyStateView);

			var templatedContentView = new TemplatedContentView();
			templatedContentView.Content = grid;

			Content = templatedContentView;
		}

		private object FindResource(string key)
		{
			// Page resources are checked before application resources, so a page key shadows an
			// application key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			// Runs the translate extension outside XAML, passing no service provider.
			return (string)((IMarkupExtension)new TranslateExtension { Key = key }).ProvideValue(null);
		}
	}
}
