/*
 * Builds a compiled-XAML details page typed to its view model interface through the base page,
 * loading its markup and hiding the navigation bar on construction.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    /// <summary>
    /// A Page for displaying details about a Spec/Selection item
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecAndSelectionDetailsPage
        : BaseAppPage<ISpecAndSelectionDetailsPageViewModel>
    {
        public SpecAndSelectionDetailsPage()
        {
            InitializeComponent();

            // Takes effect only when this page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
