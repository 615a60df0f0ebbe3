/*
 * Code-behind for a page whose XAML is compiled at build time, with IProjectsFilterPageViewModel
 * passed as the BaseAppPage type argument.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProjectsFilterPage : BaseAppPage<IProjectsFilterPageViewModel>
    {
        #region Constructors

        public ProjectsFilterPage()
        {
            // Builds the elements declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
