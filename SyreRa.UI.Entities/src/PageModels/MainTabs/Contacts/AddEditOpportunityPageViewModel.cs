/*
 * Backs the page for adding or editing one opportunity of the current contact. A navigation
 * payload sets `SelectedOpportunity`, and `ReceiveData` passes in `ContactSettings` that fill the
 * five picker collections. The `Load` command then finishes setting up the page, and
 * `UpdateOpportunity` checks the title, builds a `ContactOpportunity` and sends it to the contacts
 * service. It also reads the contact id from the shared `ICurrentContactHelper` and pops the page
 * on success. The settings must arrive before `Load` runs, because the default owner is picked
 * from `AvailableActiveUsers`.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using MvvmHelpers;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Contacts
{
    public sealed class AddEditOpportunityPageViewModel : NavigatingViewModel, IAddEditOpportunityPageViewModel
    {
        /// <summary>
        /// Holds the settings from `ReceiveData`. It stays null until then, so `SetupPickerLists`
        /// is only called right after it is assigned.
        /// </summary>
        private ContactSettings _currentSettings;
        private readonly IContactsService _contactsService;
        private readonly ICurrentContactHelper _contactHelper;
        private readonly IMapper _mapper;
        private bool _isProjectInfoAvailable;

        /// <summary>
        /// These are the picker sources. They are refilled with `ReplaceRange`, so bound views get
        /// one reset notification instead of one per item.
        /// </summary>
        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableLeadStages { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableLeadRatings { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableLeadSources { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableProjectTypes { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableActiveUsers { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();

        public AddEditOpportunityPageViewModel(
            IContactsService contactsService,
            ICurrentContactHelper contactHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IMapper mapper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _contactsService = contactsService;
            _contactHelper = contactHelper;
            _mapper = mapper;

            // Each command wraps one of the private async methods below.
            Load = BaseCommand.FromTask(LoadInitialDataAsync);
            UpdateOpportunity = BaseCommand.FromTask(UpdateOpportunityAsync);
        }
        public bool IsProjectInfoAvailable
        {
            get => _isProjectInfoAvailable;
            set
            {
                _isProjectInfoAvailable = value;
                OnPropertyChanged();
            }
        }

        public override object TransferredData
        {
            set
            {
                // Only a `ContactOpportunityDisplayModel` is accepted. Any other payload is
                // ignored and the earlier selection stays.
                if (!(value is ContactOpportunityDisplayModel element) || value.IsNull()) return;
                SelectedOpportunity = element;
            }
        }
        /// <summary>
        /// Falls back to the same pattern when there is no contractor info or the format has no
        /// description.
        /// </summary>
        public string DateFormat => ContractorUserInfo?.DateFormat.GetEnumDescription("ddd, MMM dd, yyyy") ?? "ddd, MMM dd, yyyy";
        public string CurrencySymbol => UserInfo.ContractorUserCurrencySymbol;
        public ContactOpportunityDisplayModel SelectedOpportunity { get; set; }
        public ICommand UpdateOpportunity { get; set; }

        /// <summary>
        /// Clears state shared through the contact helper so the next page sees no old contact.
        /// After this, `UpdateOpportunityAsync` can no longer read `CurrentContact`.
        /// </summary>
        protected override Task ClearModelData()
        {
            _contactHelper.CurrentContact = null;
            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.CurrentFilterType = null;

            return Task.CompletedTask;
        }

        private async Task LoadInitialDataAsync()
        {
            // An id of -1 marks a new opportunity, whose owner defaults to the active user whose
            // `TypeId` matches the signed-in user. If the list is still empty, the owner stays
            // null and is later sent as -1.
            if (SelectedOpportunity?.OpportunityId == -1)
                SelectedOpportunity.Owner = AvailableActiveUsers.FirstOrDefault(i => i.TypeId == UserData?.UserId);

            // A project id of -1 means no project. A null opportunity or project also gives true,
            // since the lifted comparison `null != -1` is true.
            IsProjectInfoAvailable = SelectedOpportunity?.OpportunityProject?.ProjectId != -1;
            LoadCompleted = true;
            await Task.CompletedTask;
        }

        private async Task UpdateOpportunityAsync()
        {
            // Busy is set before the `try`, so the `finally` block clears it on every path,
            // including the early validation returns.
            IsBusy = true;

            // All messages are translated up front so the `catch` block can use them too.
            string title = GetTranslation("Default_Error_Title"),
                   validationMessage = GetTranslation("Opportunity_Title_Required_Error"),
                   updateOpportunityErrorMessage = GetTranslation("UpdateOpportunityError");

            try
            {
                // A blank title stops the save before any service call.
                if (SelectedOpportunity.Title.IsBlank() || SelectedOpportunity.Title.IsBlank())
                {
                    await DisplayMessage(title, validationMessage);
                    return;
                }
                // The contact id comes from the shared helper, not the opportunity, so
                // `CurrentContact` must still be set here.
                var contactId = _contactHelper.CurrentContact.ContactId;
                var opportunity = PrepareOpportunityForServiceCall();

                var result = await _contactsService.UpdateOpportunity(opportunity, contactId);
                // A validation error keeps the user on the page with a generic message. Only a
                // clean result pops the page.
                if (result.ValidationError)
                {
                    await DisplayMessage(title, updateOpportunityErrorMessage);
                    return;
                }

                await NavigationHelper.PopAsync(Navigation);
            }
            catch (Exception ex)
            {
                // The exception is reported, then the error screen is turned off so the user sees
                // a dialog and stays on the form.
                ErrorHappened(ex);

                ShowErrorScreen = false;
                await DisplayMessage(title, updateOpportunityErrorMessage);
            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }
        }

        /// <summary>
        /// The mapper copies the display model first, then the lines below set the service fields
        /// directly. Unset choices become -1: a null `LeadSource` or one with `TypeId` 0 fails
        /// `&gt; 0` and gives -1, while `TypeId` 7 gives 7.
        /// </summary>
        private ContactOpportunity PrepareOpportunityForServiceCall()
        {
            var opportunity = _mapper.Map<ContactOpportunityDisplayModel, ContactOpportunity>(SelectedOpportunity);

            opportunity.LeadSourceId = SelectedOpportunity.LeadSource?.TypeId > 0 ? SelectedOpportunity.LeadSource.TypeId : -1;
            opportunity.LeadStageId = SelectedOpportunity.LeadStage?.TypeId > 0 ? SelectedOpportunity.LeadStage.TypeId : -1;
            opportunity.LeadRatingId = SelectedOpportunity.LeadRating?.TypeId > 0 ? SelectedOpportunity.LeadRating.TypeId : -1;
            opportunity.ProjectTypeId = SelectedOpportunity.ProjectType?.TypeId > 0 ? SelectedOpportunity.ProjectType.TypeId : -1;
            opportunity.OwnedByUserId = SelectedOpportunity.Owner?.TypeId > 0 ? SelectedOpportunity.Owner.TypeId : -1;
            opportunity.Notes = SelectedOpportunity.Notes;
            // Empty numeric inputs are sent as -1.
            opportunity.SaleProbability = SelectedOpportunity.SaleProbablity ?? -1;
            opportunity.EstimatedRevenue = SelectedOpportunity.EstimatedRevenue ?? -1;
            // A new opportunity keeps its -1 id, which the service receives as is.
            opportunity.OpportunityId = SelectedOpportunity.OpportunityId;

            return opportunity;
        }

        /// <summary>
        /// Non-`ContactSettings` data is ignored. The type argument `T` is not used.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (!(dataToReceive is ContactSettings settings)) return;

            _currentSettings = settings;
            SetupPickerLists();
        }

        /// <summary>
        /// Needs `_currentSettings` to be non-null.
        /// </summary>
        private void SetupPickerLists()
        {
            AvailableLeadStages.ReplaceRange(_currentSettings.LeadStages.ConvertToDisplayList(_mapper, true));
            AvailableLeadRatings.ReplaceRange(_currentSettings.LeadRatings.ConvertToDisplayList(_mapper, true));
            AvailableLeadSources.ReplaceRange(_currentSettings.LeadSources.ConvertToDisplayList(_mapper, true));
            AvailableProjectTypes.ReplaceRange(_currentSettings.LeadProjectTypes.ConvertToDisplayList(_mapper, true));
            AvailableActiveUsers.ReplaceRange(_currentSettings.ActiveUsers.ConvertToDisplayList(_mapper, true));
        }
    }
}
