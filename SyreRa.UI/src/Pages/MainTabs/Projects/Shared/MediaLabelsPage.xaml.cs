/*
 * Xamarin.Forms page whose view model supplies a cancel-search command, which the page runs when
 * it leaves the screen, before the base disappearing logic.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaLabelsPage : BaseAppPage<IMediaLabelsPageViewModel>
    {
        public MediaLabelsPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            // Execute is called only if CanExecute returns true, so a disabled command is never
            // invoked.
            if (Model.CancelSearch.CanExecute(null))
            {
                Model.CancelSearch.Execute(null);
            }

            base.OnDisappearing();
        }
    }
}
