/*
 * Shows a view-model-backed page that, while on screen, listens for permission-change messages and
 * leaves itself through the view model's command once viewing financials is no longer allowed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.Core.Entities.Responses.Authorization;
using System;
using SyreRa.Core.Entities.Interfaces.Repositories;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetMoreDetailsPage : BaseAppPage<IBudgetMoreDetailsPageViewModel>
    {
        public BudgetMoreDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pairing this with the unsubscribe in OnDisappearing limits reactions to the time the
            // page is visible; the null source accepts messages from any sender.
            MessagingCenter.Instance.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged, null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
        }

        private void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            //
            // If the user no longer has permission to view financials, go back to the previous page.
            //
            if (!permissions.CanViewFinancials)
            {
                // Navigation is marshalled to the main thread because the message can be sent from
                // any thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Execute runs only when the command reports it can.
                    if (Model.PopOutWhenViewFinancialsPermissionDenied.CanExecute(null))
                        Model.PopOutWhenViewFinancialsPermissionDenied.Execute(null);
                });
            }
        }
    }
}
