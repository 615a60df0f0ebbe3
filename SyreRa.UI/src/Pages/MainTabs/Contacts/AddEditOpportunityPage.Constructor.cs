/*
 * Constructs the compiled-XAML page, typed by its base class to an
 * IAddEditOpportunityPageViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class AddEditOpportunityPage : BaseAppPage<IAddEditOpportunityPageViewModel>
	{
		public AddEditOpportunityPage()
		{
			// Creates the XAML-declared elements, which stay unset until this call runs.
			InitializeComponent();
		}
	}
}
