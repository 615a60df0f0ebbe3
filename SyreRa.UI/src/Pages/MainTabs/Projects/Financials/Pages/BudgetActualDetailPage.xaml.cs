/*
 * Detail page that closes itself when a permissions change removes the right to view financials.
 * It listens for the "Permissions Have Changed" message only while it is on screen. On such a
 * message it asks the project overview view model to refresh, then pops itself on the UI thread.
 */
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetActualDetailPage : ContentPage
    {
        public BudgetActualDetailPage ()
        {
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing keeps a hidden page from
            // reacting to permission updates.
            MessagingCenter.Instance.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
        }

        void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            // Other permission changes leave the page open.
            if (permissions.CanViewFinancials == false)
            {
                var navigationHelper = CoreInitializer.Container.Resolve<INavigationHelper> ();
                // The refresh request goes out before the pop, so the page the user lands on
                // reloads its data.
                navigationHelper.SendDataToModel<INavigatingViewModel, IProjectOverviewPageViewModel>("RefreshRequired");
                // Navigation runs on the main thread, whichever thread delivered the message.
                Device.BeginInvokeOnMainThread(() => {
                    navigationHelper.PopAsync(Navigation, false);
                });
            }
        }
    }
}
