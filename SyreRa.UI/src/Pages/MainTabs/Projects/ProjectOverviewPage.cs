/*
 * Page code-behind bound to a project overview view model, whose list scroll handler pauses image
 * loading during scrolling and resumes it once scrolling stops.
 */
using SyreRa.Components.ListViews;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ScrollEventArgs = SyreRa.Components.EventArguments.ScrollEventArgs;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
	[XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class ProjectOverviewPage : BaseAppPage<IProjectOverviewPageViewModel>
	{
		public ProjectOverviewPage()
		{
			InitializeComponent();
		}

		private void OnListViewScrolled( object sender, ScrollEventArgs e )
		{
			// The pause follows IsScrolling, and passing false leaves loads already running
			// uncancelled, so scrolling only holds back queued work.
			FFImageLoading.ImageService.Instance.SetPauseWork( e.IsScrolling, false );
		}
	}
}
