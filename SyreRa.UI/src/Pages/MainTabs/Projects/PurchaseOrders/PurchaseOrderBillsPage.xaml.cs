/*
 * Xamarin.Forms page with build-time compiled XAML, whose base class is parameterized by
 * IPurchaseOrderBillsPageViewModel.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders;

[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class PurchaseOrderBillsPage : BaseAppPage<IPurchaseOrderBillsPageViewModel>
{
	public PurchaseOrderBillsPage()
	{
		// Builds the XAML-defined layout, so code using named elements must run after this call.
		InitializeComponent();
	}
}
