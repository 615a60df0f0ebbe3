/*
 * Xamarin.Forms page for project settings, typed by IProjectSettingsPageViewModel; it builds its
 * XAML content when constructed and blanks its title whenever it disappears.
 */
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectSettingsPage : BaseAppPage<IProjectSettingsPageViewModel>
    {
        public ProjectSettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Cleared after the base handler runs, so the page keeps an empty title once it has
            // left the screen.
            Title = string.Empty;
        }
    }
}
