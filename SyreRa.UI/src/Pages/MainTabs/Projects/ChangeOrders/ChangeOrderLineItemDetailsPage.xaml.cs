/*
 * Code-behind for a Xamarin.Forms page compiled from XAML, typed through BaseAppPage to
 * IChangeOrderLineItemDetailsPageViewModel.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Pages;
namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ChangeOrderLineItemDetailsPage : BaseAppPage<IChangeOrderLineItemDetailsPageViewModel>
	{
		public ChangeOrderLineItemDetailsPage () 
		{
			// Builds the controls declared in the page's XAML; without this call the page shows
			// nothing.
			InitializeComponent ();
		}
	}
}
