/*
 * Defines the add/edit purchase order page, which is bound to a purchase order view model, and
 * builds a list cell template for its line items. Each cell shows a row's primary text, with its
 * amount as right-side decoration text formatted by a currency converter. The converter is looked
 * up in the page's resources first and then in the application's resources. The page's
 * CurrencyLabel element is passed as the converter parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XFBindableObject = Xamarin.Forms.BindableObject;
using XFBindingBase = Xamarin.Forms.BindingBase;
using XFButton = Xamarin.Forms.Button;
using XFContentView = Xamarin.Forms.ContentView;
using XFDataTemplate = Xamarin.Forms.DataTemplate;
using XFImage = Xamarin.Forms.Image;
using XFLabel = Xamarin.Forms.Label;
using XFListView = Xamarin.Forms.ListView;
using XFPicker = Xamarin.Forms.Picker;
using XFView = Xamarin.Forms.View;
using XFIValueConverter = Xamarin.Forms.IValueConverter;

using CoEntities = SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using CoTemplates = SyreRa.UI.Selectors.Maintabs.Projects.PurchaseOrders;
using CoMarkup = SyreRa.Components.MarkupExtensions;
using CoRows = SyreRa.Components.RowDisplays;
using CoDataEntry = SyreRa.Components.DataEntry;
using CoImage = SyreRa.Components.Image;
using CoLayout = SyreRa.Components.Layouts;
using CoEnums = SyreRa.Components.Enums;
using CoPages = SyreRa.UI.Pages;
using CoPageResources = SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddEditPurchaseOrdersPage : BaseAppPage<CoEntities.IAddEditPurchaseOrderPageViewModel> {
		public AddEditPurchaseOrdersPage()
		{
			// Loads the XAML, which fills Resources and the named elements that the template
			// lookups read later.
			InitializeComponent();
		}

		private XFDataTemplate CreateLineItemTemplate()
		{
			// The factory runs once for each created cell, so the converter and CurrencyLabel
			// lookups repeat for every row.
			return new XFDataTemplate(() =>
			{
				var row = new CoRows.DefaultOneRowDisplay();
				row.SetBinding(Element.AutomationIdProperty, "ItemType");
				row.SetBinding(CoRows.DefaultOneRowDisplay.PrimaryTextProperty, "PrimaryText");
				row.ShowDecorationText = true;
				row.SetValue(CoRows.DefaultOneRowDisplay.RowBalanceProperty, CoEnums.RowDisplayTextBalance.PrimaryDominant);
				row.DecorationTextMargin = new Thickness(0, 0, 18, 0);
				row.SetBinding(CoRows.DefaultOneRowDisplay.DecorationTextProperty,
					new Binding("Amount", converter: FindCurrencyConverter(), converterParameter: this.FindByName<object>("CurrencyLabel")));
				return new ViewCell { View = row };
			});
		}

		private XFIValueConverter FindCurrencyConverter()
		{
			// A page entry that exists but is not a converter yields null here, and the
			// application resources are then not checked.
			if (Resources != null && Resources.TryGetValue("CurrencyConverter", out var pageValue))
				return pageValue as XFIValueConverter;
			object appValue = null;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("CurrencyConverter", out appValue))
				return appValue as XFIValueConverter;
			// Reached when neither resource dictionary holds the key.
			return null;
		}
	}
}
