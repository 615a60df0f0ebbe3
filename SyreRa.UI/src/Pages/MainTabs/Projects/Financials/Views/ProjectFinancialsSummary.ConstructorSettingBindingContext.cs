/*
 * Builds the compiled-XAML financial summary view and makes the view itself the binding context,
 * so its XAML bindings resolve against its own members.
 */
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.ContentViews;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectFinancialsSummary : TemplatedContentView, IBaseAppView<IProjectFinancialsSummaryViewModel>, IBaseAppView
    {
        /// <summary>
        /// InitializeComponent runs first to create the XAML-defined elements; BindingContext is
        /// then set to this instance.
        /// </summary>
        public ProjectFinancialsSummary() { InitializeComponent(); BindingContext = this; }
    }
}
