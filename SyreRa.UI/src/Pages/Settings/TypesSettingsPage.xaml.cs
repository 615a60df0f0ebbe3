/*
 * Code-behind for a compiled XAML page typed to a types-settings view model; it loads its markup
 * when constructed and blanks its title whenever it disappears.
 */
using SyreRa.UI.Entities.Interfaces.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TypesSettingsPage : BaseAppPage<ITypesSettingsPageViewModel>
    {
        public TypesSettingsPage()
        {
            // Builds the page's elements from its compiled XAML markup.
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Title = string.Empty;
        }
    }
}
