/*
 * Code-behind for a XAML view, compiled ahead of time, that serves as the app view for
 * IProjectFinancialsSummaryViewModel and only loads its markup.
 */
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectFinancialsSummary : TemplatedContentView, IBaseAppView<IProjectFinancialsSummaryViewModel>
    {
        public ProjectFinancialsSummary()
        {
            // Builds the elements declared in the paired XAML; until it runs, named elements are
            // null.
            InitializeComponent();
        }
    }
}
