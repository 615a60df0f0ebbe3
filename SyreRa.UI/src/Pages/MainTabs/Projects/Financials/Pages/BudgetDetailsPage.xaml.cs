/*
 * Shows a budget's details and, while visible, listens for permission-change messages so it can
 * leave when financial viewing is revoked. It subscribes on appearing and unsubscribes on
 * disappearing, so messages act only while the page is shown.
 */
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetDetailsPage : BaseAppPage<IBudgetDetailsPageViewModel>
    {
        public BudgetDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The message name must match the sender's string exactly, or no notification arrives.
            MessagingCenter.Instance.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clears the shared view model's title when the page leaves view.
            Model.PageTitle = string.Empty;

            MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
        }

        private void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            // Nothing happens while financial viewing is still allowed.
            if (permissions.CanViewFinancials)
                return;

            // MessagingCenter calls handlers on the sender's thread, so the pop-out command is
            // posted to the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // CanExecute is checked first so the command runs only when it reports itself
                // available.
                if (Model.PopOutWhenViewFinancialsPermissionDenied.CanExecute(null))
                    Model.PopOutWhenViewFinancialsPermissionDenied.Execute(null);
            });
        }
    }
}
