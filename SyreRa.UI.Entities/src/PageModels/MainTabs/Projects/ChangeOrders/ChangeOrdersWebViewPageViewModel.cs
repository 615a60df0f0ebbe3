/*
 * View model for a web view page that shows a project's change order approvals list. Navigation
 * hands it a project id, and ChangeOrderListPageUrl builds the page address from that id. The Load
 * and Retry commands copy the user's validation token into ValidationToken, which raises a change
 * notification, or show a connection error when the token is blank. Navigating back and clearing
 * model data both reset the token, so the next load reads it again.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrdersWebViewPageViewModel : NavigatingViewModel, IChangeOrdersWebViewPageViewModel, INavigatingViewModel
    {
        private string _authenticationToken;

        public ChangeOrdersWebViewPageViewModel(
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            Load = BaseCommand.FromAction(g => LoadDataInternal());
            Retry = BaseCommand.FromAction(g => RetryLoadDataInternal());
        }

        public override object TransferredData
        {
            set
            {
                // Values that are not ints are ignored, and ProjectId keeps its previous value.
                if (value is int)
                    ProjectId = (int) value;
            }
        }

        public string ChangeOrderListPageUrl
        {
            get
            {
                // Invariant culture keeps the id format fixed, so 42 gives "projectoid=42"
                // whatever the device locale.
                var relativeUrl = string.Format(CultureInfo.InvariantCulture,
                    "shared/approvalslist.aspx?projectoid={0}", ProjectId);
                // The whole inner address is encoded, so its "?" and "=" become escapes and it
                // travels as one piece after the web view base URI.
                var url = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                          WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" +
                                               relativeUrl);
                return url;
            }
        }

        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public ICommand NavigateBack => BaseCommand.FromTask(async () => await NavigateBackAsync());

        public int ProjectId { get; set; }

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

        public string ValidationToken
        {
            get => _authenticationToken;
            set
            {
                _authenticationToken = value;
                OnPropertyChanged();
            }
        }

        protected override Task ClearModelData()
        {
            ProjectId = -9999;
            ValidationToken = null;
            return Task.CompletedTask;
        }

        private void LoadDataInternal()
        {
            // Load does nothing while a token is already held, so repeated loads keep the current
            // token; Retry has no such guard.
            if (!ValidationToken.IsBlank()) return;
            ValidationToken = UserData.ValidationToken;
            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;
            // Set for both outcomes, error or success.
            LoadCompleted = true;
        }

        private async Task NavigateBackAsync()
        {
            await NavigationHelper.PopAsync<IChangeOrdersWebViewPageViewModel>(Navigation);
            // Cleared after the pop, so a later Load passes the guard and reads the token again.
            ValidationToken = null;
        }

        private void RetryLoadDataInternal()
        {
            ValidationToken = UserData.ValidationToken;
            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;
            LoadCompleted = true;
        }
    }
}
