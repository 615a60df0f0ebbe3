/*
 * Backs a page that shows one contact activity inside a web view. A navigation payload records the
 * activity id, and the contact id is taken from the shared `ICurrentContactHelper`.
 * `ContactActivityDetailUrl` builds the web address from these two ids. The `Load` command copies
 * the user's validation token for the view and shows an error when it is blank. `ClearModelData`
 * resets both ids to -1 and clears the shared contact state.
 */
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Contacts
{
    public class ContactActivityDetailPageViewModel : NavigatingViewModel, IContactActivityDetailsPageViewModel
    {
        private string _authenticationToken;
        private readonly ICurrentContactHelper _contactHelper;
        /// <summary>
        /// These ids are set when data is transferred and reset to -1 when the model is cleared.
        /// </summary>
        private int _currentContactActivityId, _currentContactId;

        public ContactActivityDetailPageViewModel(
            ICurrentContactHelper contactHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _contactHelper = contactHelper;

            Load = BaseCommand.FromAction(o => LoadDataInternal());
        }

        public override object TransferredData
        {
            set
            {
                if (!(value is ContactAcitivityDataTransfer contactActivity) || value.IsNull()) return;

                // The helper's `CurrentContact` must already be set, because the contact id is
                // read from it and not from the payload.
                _currentContactId = _contactHelper.CurrentContact.ContactId;
                _currentContactActivityId = contactActivity.ContactActivity.ActivityId;
            }
        }

        /// <summary>
        /// The address is rebuilt on every read from the current ids.
        /// </summary>
        public string ContactActivityDetailUrl => ConstructContactActivityWebUrl(_currentContactId, _currentContactActivityId);

        /// <summary>
        /// A new command object is created on every read of this property.
        /// </summary>
        public ICommand NavigateToContactDetails => BaseCommand.FromTask(BacktoContactDetailsAsync);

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
            _contactHelper.CurrentContact = null;
            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.CurrentFilterType = null;

            _currentContactActivityId = _currentContactId = -1;

            return Task.CompletedTask;
        }

        private async Task BacktoContactDetailsAsync()
        {
            await Task.Delay(100);

            await NavigationHelper.PopAsync<IContactActivityDetailsPageViewModel>(Navigation);
        }

        private string ConstructContactActivityWebUrl(int contactId, int activityId)
        {
            // Invariant culture keeps the ids free of culture-specific formatting. For example,
            // contact 12 and activity 5 give
            // `contractor/contactactivity.aspx?contactid=12&activityid=5`.
            var activityDetailsTabUri = string.Format(CultureInfo.InvariantCulture, "contractor/contactactivity.aspx?contactid={0}&activityid={1}", contactId, activityId);

            // The whole inner address, query included, is URL-encoded. Its `?` and `&` then stay
            // part of one value added to the web view base address, not separate parameters.
            var resultUrl = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                            WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + activityDetailsTabUri + "&fromNewApp=true");
            return resultUrl;
        }

        private void LoadDataInternal()
        {
            // A missing `UserData` leaves the token null. That counts as blank and shows the
            // error.
            ValidationToken = UserData?.ValidationToken;

            if (ValidationToken.IsBlank()) ShowErrorMessage("Please check your connection or try again later.");
            else ShowErrorScreen = false;

            // Loading is marked complete whether or not a token was found.
            LoadCompleted = true;
        }
    }
}
