/*
 * Code-behind for a projects page built on a base page typed to its view model; it pauses image
 * loading while a list scrolls and resumes it when scrolling stops.
 */
using Autofac;
using FFImageLoading;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.Components.EventArguments;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
	[Xamarin.Forms.Xaml.XamlFilePath("Pages\\MainTabs\\Projects\\ProjectsPage.xaml")]
	public sealed partial class ProjectsPage : BaseAppPage<IProjectsPageViewModel>
	{
		public ProjectsPage()
		{
			// Builds the controls declared in the page's XAML file, so it must run before any of
			// them are used.
			InitializeComponent();
		}

		#region Event Handlers

		private void OnListViewScrolled(object? sender, ScrollEventArgs e)
		{
			// Pausing while IsScrolling is true keeps image work off the scroll, and the false
			// event resumes it.
			ImageService.Instance.SetPauseWork(e.IsScrolling, progressive: false);
		}
		#endregion
	}
}
