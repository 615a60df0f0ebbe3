/*
 * Shows budget actuals and closes itself when the user loses permission to view financials. It
 * listens for permission changes only while visible, subscribing on appearing and unsubscribing on
 * disappearing. When a change denies financial access, it runs the view model's pop-out command on
 * the main thread.
 */
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetActualsPage : BaseAppPage<IBudgetActualsPageViewModel>
    {
        public BudgetActualsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The message name must match the one in OnDisappearing exactly, or the subscription
            // is never removed.
            MessagingCenter.Instance.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Model.PageTitle = string.Empty;

            MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
        }

        private void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            // Permissions that still allow viewing financials need no action.
            if (permissions.CanViewFinancials) return;
            
            // MessagingCenter calls the handler on the sender's thread, so navigation is moved
            // onto the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The command runs only when CanExecute allows it, so a disabled pop-out is
                // skipped.
                if (Model.PopOutWhenViewFinancialsPermissionDenied.CanExecute(null))
                    Model.PopOutWhenViewFinancialsPermissionDenied.Execute(null);
            });
        }
    }
}
