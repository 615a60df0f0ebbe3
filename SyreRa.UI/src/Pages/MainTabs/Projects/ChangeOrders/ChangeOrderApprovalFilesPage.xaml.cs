/*
 * Xamarin.Forms page over a change-order approval-files view model that blanks the view model's
 * next toolbar item text each time the page disappears.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangeOrderApprovalFilesPage : BaseAppPage<IChangeOrderApprovalFilesPageViewModel>
	{
		public ChangeOrderApprovalFilesPage()
		{
			InitializeComponent();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Set to an empty string rather than null, after the base handler has run.
			Model.NextToolBarItemDisplayText = string.Empty;
		}
	}
}
