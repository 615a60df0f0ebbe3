/*
 * Constructs the new schedule task details page, a partial page class typed to its view-model
 * interface through BaseAppPage, with its XAML compiled at build time by the XamlCompilation
 * attribute.
 */
using SyreRa.Components;
using SyreRa.Components.Alerts;
using SyreRa.Components.Controls;
using SyreRa.Components.Extensions;
using SyreRa.UI.Entities;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Helpers.Converters.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Pages.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewScheduleTaskDetailsPage : BaseAppPage<INewScheduleTaskDetailsPageViewModel>
    {	public NewScheduleTaskDetailsPage()
		{
			// Loads the page's XAML and creates the controls it declares, so any code that uses
			// those controls must run after this call.
			InitializeComponent(); 
		}
	}
}
