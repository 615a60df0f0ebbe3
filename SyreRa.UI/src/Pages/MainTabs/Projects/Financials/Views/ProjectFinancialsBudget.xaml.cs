/*
 * Budget view for project financials that takes its view model from the global Autofac container,
 * hands it to the base view and gives it this view's navigation so the view model can navigate.
 */
using System.Windows.Input;
using Autofac;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjectFinancialsBudget : TemplatedContentView, IBaseAppView<IProjectFinancialsBudgetViewModel>
    {
        public ProjectFinancialsBudget()
        {
            InitializeComponent();

            // Each read of Model resolves from the container again, so these two lines each call
            // Resolve.
            SetModel(Model);
            Model.Navigation = Navigation;
        }

        public ICommand AppearingCommand { get; set; }

        public ICommand DisappearingCommand { get; set; }

        public IProjectFinancialsBudgetViewModel Model => CoreInitializer.Container.Resolve<IProjectFinancialsBudgetViewModel>();

        public void DisposePage()
        {

        }

        /// <summary>
        /// Satisfies the non-generic interface by returning the typed model as object.
        /// </summary>
        object IBaseAppView.Model => Model;
    }
}
