/*
 * Shows the project financials summary as a templated view, binds it to a view model resolved from
 * the Autofac container and gives that model the view's Navigation.
 */
using System.ComponentModel;
using System.Windows.Input;
using Autofac;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjectFinancialsSummary : TemplatedContentView, IBaseAppView<IProjectFinancialsSummaryViewModel>, IBaseAppView
	{
		public ProjectFinancialsSummary()
		{
			InitializeComponent();
			SetModel(Model);

			Model.Navigation = Navigation;
		}

		#region IBaseAppView implementation

		/// <summary>
		/// Each read resolves from the container again, so whether two reads return one instance
		/// depends on how the view model is registered.
		/// </summary>
		public IProjectFinancialsSummaryViewModel Model => CoreInitializer.Container.Resolve<IProjectFinancialsSummaryViewModel>();

		public ICommand AppearingCommand { get; set; }

		public ICommand DisappearingCommand { get; set; }

		public void DisposePage()
		{
		}

		/// <summary>
		/// Callers using the non-generic interface get the same resolution, typed as object.
		/// </summary>
		object IBaseAppView.Model => Model;

		#endregion
	}
}
