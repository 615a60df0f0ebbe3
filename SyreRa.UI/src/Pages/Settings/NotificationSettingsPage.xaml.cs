/*
 * Code-behind for a compiled XAML page, typed through its base page to a notification settings
 * view-model interface.
 */
using SyreRa.UI.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationSettingsPage : BaseAppPage<INotificationSettingsPageViewModel>
	{		
		public NotificationSettingsPage()
		{			
			// Builds the controls declared in the page's XAML, so it must run before any of them
			// are used.
			InitializeComponent();
		}		
	}
}
