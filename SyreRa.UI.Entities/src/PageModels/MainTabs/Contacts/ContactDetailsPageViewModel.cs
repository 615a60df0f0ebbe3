/*
 * Backs a contact details page. ReceiveData takes a contact, a client id or contact settings, and
 * the Load and Retry commands then fetch details, activities and opportunities from the contacts
 * service. Activities and opportunities are flattened into the grouped DisplayList. There are two
 * load paths: a client id fetches the whole contact with its details into an empty placeholder,
 * while a received contact only gets its address, e-mails and phones filled in. The other commands
 * hand off to the device for calls, texts, e-mail and maps, show copy menus, or navigate to the
 * activity, opportunity and contact edit pages. Anything that opens outside the app sets a flag
 * that makes the next load return at once without reloading.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;

using MvvmHelpers;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.Core.Entities.Shared;

using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Contacts;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Constants;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Contacts
{
    public partial class ContactDetailsPageViewModel : Base.NavigatingViewModel, IContactDetailsPageViewModel, INavigatingViewModel
    {
        private readonly IClipboardHelper _clipboardHelper;
        private readonly IContactsService _contactsService;
        private readonly IDevice _device;
        private readonly IMapper _mapper;
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly IToastHelper _toastHelper;
        private readonly IFeatureHelper _featureHelper;
        private readonly ICurrentContactHelper _contactHelper;
        private readonly ISettingsService _settingsService;


        #region Private members

        /// <summary>
        /// Holds the lead stages, sources, ratings, project types and active users that turn the
        /// ids on each opportunity into display models. It arrives through ReceiveData or is
        /// fetched once during a load. ClearModelData does not reset it, so a later load reuses it.
        /// </summary>
        private ContactSettings _contactSettings;

        private FullContactDisplayModel _currentContact;
        private bool _showAddress;
        private bool _showDirectionsButton;
        /// <summary>
        /// Set just before the device opens a tel, sms, mailto or maps URI. The next run of
        /// LoadContactDetailsAsync clears it and returns without reloading.
        /// </summary>
        private bool _isBlockExecutingAppearingCommand;
        private object _transferredData;
        /// <summary>
        /// -1 means no client id was received. Any other value sends the load down the project-info
        /// path, which fetches the contact by this id.
        /// </summary>
        private int _clientId;

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy, so callers through
        /// INavigatingViewModel and the class share one busy flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get
            {
                return base.IsBusy;
            }

            set
            {
                base.IsBusy = value;
            }
        }
        #endregion

        #region Public Properties

        public override object TransferredData
        {
            set => _transferredData = value;
        }

        public ICommand CallPhoneNumber { get; }

        public FullContactDisplayModel CurrentContact
        {
            get => _currentContact;
            set
            {
                _currentContact = value;
                OnPropertyChanged(nameof(CurrentContact));
            }
        }

        public ICommand DisplayItemSelected { get; }

        /// <summary>
        /// Each group key pairs the translated header text with a flag. The flag is true only for
        /// the opportunities group when the user may add opportunities.
        /// </summary>
        public ObservableRangeCollection<Grouping<Tuple<string, bool>, DefaultTwoRowDisplayModel>> DisplayList { get; }
        public ICommand GetDirections { get; }
        public ICommand NavigateToAddOpportunity { get; }

        public ICommand NavigateToEdit { get; }

        public ICommand SendEmail { get; }

        public bool ShowAddress
        {
            get => _showAddress;
            set
            {
                _showAddress = value;
                OnPropertyChanged(nameof(ShowAddress));
            }
        }

        public ICommand ShowAddressLongPressMenu { get; }

        public bool ShowDirectionsButton
        {
            get => _showDirectionsButton;
            set
            {
                _showDirectionsButton = value;
                OnPropertyChanged(nameof(ShowDirectionsButton));
            }
        }

        public ICommand ShowEmailLongPressMenu { get; }
        public ICommand ShowPhoneLongPressMenu { get; }

        #endregion

        #region Copy Popup Properties
        /// <summary>
        /// Re-translated on every access. The menus compare the chosen action sheet entry against a
        /// fresh value of this text.
        /// </summary>
        private string CopyTranslation
        {
            get => GetTranslation("Copy");
        }

        #endregion
        #region Constructor and Destructor

        public ContactDetailsPageViewModel(IContactsService contactsService,
                                           ICurrentContactHelper contactHelper,
                                           IToastHelper toastHelper,
                                           IClipboardHelper clipboardHelper,
                                           IFeatureHelper featureHelper,
                                           IPermissionsHelper permissionsHelper,
                                           IDevice device,
                                           IAnalyticsService analyticsService,
                                           IMessageDialogService dialogService,
                                           IUserDataHelper userDataHelper,
                                           INavigationHelper navigationHelper,
                                           IMapper mapper,
                                           ISettingsService settingsService) :
                        base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _featureHelper = featureHelper;
            _contactsService = contactsService;
            _contactHelper = contactHelper;
            _toastHelper = toastHelper;
            _clipboardHelper = clipboardHelper;
            _permissionsHelper = permissionsHelper;
            _device = device;
            _mapper = mapper;
            _settingsService = settingsService;

            // Parameterised commands cast their argument to string, so the view must bind a string
            // or null. Load and Retry both run LoadContactDetailsAsync, so the block flag skips
            // either one.
            CallPhoneNumber = BaseCommand.FromTask(p => CallPhoneNumberAsync((string)p));
            DisplayItemSelected = BaseCommand.FromTask<DefaultTwoRowDisplayModel>(c => DisplayItemSelectedAsync(c));
            NavigateToAddOpportunity = BaseCommand.FromTask(NavigateToAddOpportunityAsync);
            GetDirections = BaseCommand.FromTask(GetDirectionsAsync);
            Load = BaseCommand.FromTask(LoadContactDetailsAsync);
            Retry = BaseCommand.FromTask(LoadContactDetailsAsync);
            NavigateToEdit = BaseCommand.FromTask(NavigateToEditAsync);
            SendEmail = BaseCommand.FromTask(p => SendEmailAsync((string)p));
            ShowAddressLongPressMenu = BaseCommand.FromTask(ShowAddressLongPressMenuAsync);
            ShowEmailLongPressMenu = BaseCommand.FromTask(p => ShowEmailLongPressmenuAsync((string)p));
            ShowPhoneLongPressMenu = BaseCommand.FromTask(p => ShowPhoneLongPressMenuAsync((string)p));

            DisplayList = new ObservableRangeCollection<Grouping<Tuple<string, bool>, DefaultTwoRowDisplayModel>>();
        }
        #endregion

        #region Public and Protected Methods

        /// <summary>
        /// Set the transfer data for the model
        /// Integer, FullContactDisplayModel, ContactSettings
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataToReceive"></param>
        public override void ReceiveData<T>(object dataToReceive)
        {
            // Reset on every call, so only an int payload leaves a client id in place. If another
            // payload follows the int, the load falls back to the received-contact path.
            _clientId = -1;
            switch (dataToReceive)
            {
                case int id:
                    // An empty placeholder for the project-info path;
                    // SetContactDetails(ContactWithDetails) maps the fetched contact into it. If
                    // nothing is fetched, its null ContactId makes the load throw.
                    CurrentContact = new FullContactDisplayModel { };
                    _clientId = id;
                    break;
                case ContactSettings settings:
                    _contactSettings = settings;
                    break;
                case FullContactDisplayModel detailsModel:
                    CurrentContact = detailsModel;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Drops the shared current-contact helper state and this page's contact, address flags and
        /// list. The settings and the block flag are not reset.
        /// </summary>
        protected override Task ClearModelData()
        {
            _contactHelper.CurrentContact = null;
            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.CurrentFilterType = null;
            _clientId = -1;
            CurrentContact = null;
            ShowAddress = false;
            ShowDirectionsButton = false;
            DisplayList.Clear();

            return Task.CompletedTask;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the text as the current culture's abbreviated day, a comma, then the date. For
        /// example, with MonthDayYear under an English culture, a Tuesday March 5 at 15:07 gives
        /// "Tue, Mar 5 at 3:07 PM". When the time is unspecified the format shrinks to "MMM d " and
        /// the result is "Tue, Mar 5 ".
        /// </summary>
        private string ConvertToDisplayDate(DateTime date, bool isAcivityTimeUnspecified)
        {
            string[] abbreviateddays = DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames;
            string day = abbreviateddays[(int)date.DayOfWeek];

            string dateFormat = ContractorUserInfo.DateFormat == DateFormat.MonthDayYear ? "MMM d 'at' h:mm tt" : "d MMM 'at' h:mm tt";

            //need to remove the 'at' and time from the display string
            if (isAcivityTimeUnspecified) { dateFormat = dateFormat.Replace("'at' h:mm tt", string.Empty); }

            string laterDate = date.ToString(dateFormat);

            return $"{day}, {laterDate}";
        }

        private AddressDisplayModel GetAddressModel(Address address)
        {
            if (address.IsNull()) { return null; }

            return new AddressDisplayModel
            {
                AddressId = address.AddressId,
                AddressLine1 = address.AddressLine1,
                AddressLine2 = address.AddressLine2,
                City = address.City,
                PostalCode = address.PostalCode,
                State = address.State,
                Country = address.Country
            };
        }

        private async Task CallPhoneNumberAsync(string phoneNumber)
        {
            // A blank number opens nothing and leaves the block flag untouched. A non-blank number
            // is passed into the tel URI exactly as given.
            if (phoneNumber.IsBlank()) { return; }

            _isBlockExecutingAppearingCommand = true;

            _device.OpenUri(new Uri("tel:" + phoneNumber));

            await Task.CompletedTask;
        }

        /// <summary>
        /// True only for a non-blank address with a street line plus either a postal code or both
        /// city and state. For example, "12 Main St" with only a city gives false; adding a postal
        /// code gives true.
        /// </summary>
        private bool CanGetDirectionsFromAddress()
        {
            FullContactDisplayModel contact = CurrentContact;
            AddressDisplayModel address = contact?.Address;

            //first check to see if we have a non-empty, non-null address
            if (contact.IsNull() || address.IsNull() || address.ToString().IsBlank())
            {
                return false;
            }
            //check to make sure location has at least street and one other piece of info
            if (address.AddressLine1.IsBlank()) { return false; }

            var hasPostalCode = !address.PostalCode.IsBlank();
            var hasCity = !address.City.IsBlank();
            var hasState = !address.State.IsBlank();

            return hasPostalCode || (hasCity && hasState);
        }

        private async Task ContactActivitySelectedAsync(ContactActivityDisplayModel selectedActivity)
        {
            // Ignored while a load is running, so a tap during refresh does not navigate.
            if (IsBusy) { return; }
            LogEvent("Contact Activity Selected", "ActvityId", selectedActivity.ActivityId.ToString());
            var acitivtyTransfer = new ContactAcitivityDataTransfer { ContactActivity = selectedActivity };
            await NavigationHelper.NavigateAsync<IContactActivityDetailsPageViewModel>(Navigation, acitivtyTransfer);
        }

        private async Task ContactOpportunitySelectedAsync(ContactOpportunityDisplayModel selectedOpportunity)
        {
            LogEvent("Contact Opportunity Selected", "Opportunity", selectedOpportunity.OpportunityId.ToString());
            // The settings go to the add/edit opportunity model before navigation, which then
            // carries the chosen opportunity as its data.
            NavigationHelper.SendDataToModel<IContactDetailsPageViewModel, IAddEditOpportunityPageViewModel>(_contactSettings);
            await NavigationHelper.NavigateAsync<IAddEditOpportunityPageViewModel>(Navigation, selectedOpportunity);
        }

        private async Task CopyToClipboardAsync(string textToCopy)
        {
            _clipboardHelper.CopyToClipboard(textToCopy);
            // The toast text comes from the translated format with the copied text inserted as its
            // first argument.
            await _toastHelper.DisplayShortAlert(string.Format(GetTranslation("CopiedToClipboardFormat"), textToCopy));
        }

        private async Task DisplayItemSelectedAsync(DefaultTwoRowDisplayModel model)
        {
            // Items are told apart by their translated header text, which GroupItemsAsync writes
            // into ItemType. Both methods must use the same translation keys. Any other type does
            // nothing.
            switch (model.ItemType)
            {
                case var activitiesType when activitiesType == GetTranslation("ContactActivitiesHeaderText"):
                    var activity = CurrentContact.Activities.FirstOrDefault(i => i.ActivityId == model.ItemId);
                    await ContactActivitySelectedAsync(activity);
                    break;
                case var opportunitiesType when opportunitiesType == GetTranslation("ContactOpportunitiesHeaderText"):
                    var opportunity = CurrentContact.Opportunities.FirstOrDefault(i => i.OpportunityId == model.ItemId);
                    await ContactOpportunitySelectedAsync(opportunity);
                    break;
                default:
                    await Task.CompletedTask;
                    break;
            }
        }

        private async Task GetDirectionsAsync()
        {
            //if we do not have a street address with a postal code or a city and state
            //cannot get directions
            if (!CanGetDirectionsFromAddress()) { return; }

            _isBlockExecutingAppearingCommand = true;

            var address = CurrentContact.Address.ToString();
            // The URI is chosen by OS on the main thread. Android gets a geo query with a 0,0
            // anchor and iOS gets an Apple Maps query, each with the address URL-encoded; other OS
            // types open nothing.
            _device.InvokeOnMainThread(() =>
            {
                switch (_device.OSType)
                {
                    case OSType.Android:
                        _device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(address)));
                        break;
                    case OSType.Ios:
                        _device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(address)));
                        break;
                }
            });
            await Task.CompletedTask;
        }

        /// <summary>
        /// Builds one flat list with activities first and opportunities second. An empty kind adds
        /// a single placeholder item, but only when the ContactLeadManagement feature is enabled;
        /// with the feature off it adds nothing. The list is then grouped by header text into
        /// DisplayList.
        /// </summary>
        private async Task GroupItemsAsync()
        {
            //consolidate related items such as activities and opportunity
            var contractorId = UserData.ContractorId;

            var genericList = new List<DefaultTwoRowDisplayModel>();

            //add activites
            if (CurrentContact.Activities.Any())
            {
                genericList.AddRange(CurrentContact.Activities.Select(at => new DefaultTwoRowDisplayModel
                {
                    ItemType = GetTranslation("ContactActivitiesHeaderText"),
                    ItemId = at.ActivityId,
                    PrimaryText = at.ShortDescription,
                    SecondaryText = at.DueDate,
                    SecondaryTextStyleSelector = at.Status
                }));


            }
            else
            {
                //activities are empty, display placeholder message
                var activitiesFeatureEnabled = await _featureHelper.IsFeatureEnabled(FeatureType.ContactLeadManagement, contractorId);
                if (activitiesFeatureEnabled)
                {
                    genericList.Add(new DefaultTwoRowDisplayModel
                    {
                        ItemType = GetTranslation("ContactActivitiesHeaderText"),
                        IsEmpty = true,
                        EmptyPlaceHolderText = GetTranslation("ContactActivitiesEmptyText")
                    });
                }
            }

            //add opportunities
            if (CurrentContact.Opportunities.Any())
            {
                genericList.AddRange(CurrentContact.Opportunities.Select(op => new DefaultTwoRowDisplayModel
                {
                    ItemType = GetTranslation("ContactOpportunitiesHeaderText"),
                    ItemId = op.OpportunityId,
                    ChevronText = op.LeadStage?.Description,
                    PrimaryText = op.Title
                }));
            }
            else
            {
                //opprtunities is empty, diplay placeholder message
                var opportunityFeatureEnabled = await _featureHelper.IsFeatureEnabled(FeatureType.ContactLeadManagement, contractorId);
                if (opportunityFeatureEnabled)
                {
                    genericList.Add(new DefaultTwoRowDisplayModel
                    {
                        ItemType = GetTranslation("ContactOpportunitiesHeaderText"),
                        IsEmpty = true,
                        EmptyPlaceHolderText = GetTranslation("ContactOpportunitiesEmptyText")
                    });
                }
            }

            // Adding opportunities needs both the edit-contacts permission and the feature. The
            // feature is checked only when the permission is present.
            bool canAddOpportunities = _permissionsHelper.Permissions.CanEditContacts;
            if (canAddOpportunities)
            {
                canAddOpportunities = await _featureHelper.IsFeatureEnabled(FeatureType.ContactLeadManagement, contractorId);
            }

            // GroupBy keeps first-appearance order, so activities come before opportunities. For
            // example, two activities and no opportunities, with the feature on and edit rights,
            // give ("Activities", false) with two items and ("Opportunities", true) with its
            // placeholder. With the feature off, no items produce an empty DisplayList.
            var groupedList = genericList.GroupBy(c => c.ItemType)
                    .Select(c => new Grouping<Tuple<string, bool>, DefaultTwoRowDisplayModel>(
                        new Tuple<string, bool>(c.Key, c.Key == GetTranslation("ContactOpportunitiesHeaderText") && canAddOpportunities),
                        c))
                    .ToList();

            DisplayList.ReplaceRange(groupedList);
            await Task.CompletedTask;
        }

        private async Task LoadContactActivitiesAsync()
        {
            // A contact without an id is queried as -1. An empty result clears any activities
            // already shown instead of keeping stale ones.
            var activities = await _contactsService.GetContactActivities(CurrentContact.ContactId ?? -1);

            if (activities.IsEmpty())
            {
                CurrentContact.Activities?.Clear();
                return;
            }

            // Status 0 is stored as -1. The status feeds SecondaryTextStyleSelector in
            // GroupItemsAsync.
            var displayActivities = activities.Select(activity =>
                            new ContactActivityDisplayModel
                            {
                                ActivityId = activity.ContactActivityId,
                                DueDate = ConvertToDisplayDate(activity.ActivityDateTime, activity.IsActivityTimeUnspecified),
                                ShortDescription = activity.Description,
                                Status = activity.ContactActivityStatus == 0 ? -1 : activity.ContactActivityStatus
                            }).ToList();

            CurrentContact.Activities.ReplaceRange(displayActivities);
        }

        private async Task LoadContactDetailsAsync()
        {
            try
            {
                // One-shot skip after leaving for an external app. LoadCompleted is still set so
                // the page does not wait, and IsBusy is never raised on this path.
                if (_isBlockExecutingAppearingCommand)
                {
                    _isBlockExecutingAppearingCommand = false;
                    LoadCompleted = true;
                    return;
                }

                IsBusy = true;
                LoadCompleted = false;

                // Must run first, because every later step reads CurrentContact and its id.
                await LoadContactDetailsInternalAsync();

                // Settings must be present before LoadContactOpportunitiesAsync, which resolves
                // opportunity ids through them.
                if (_contactSettings == null)
                {
                    _contactSettings = await _settingsService.GetContactSettings();
                }


                //if contact helper empty, set it
                if (_contactHelper.CurrentContact.IsNull() || _contactHelper.CurrentContact.ContactId == -1)
                {
                    // Fills the shared helper only when it holds no contact or the -1 id, so a
                    // contact it already holds is not overwritten.
                    _contactHelper.CurrentContact = _mapper.Map<FullContactDisplayModel, FullContact>(CurrentContact);
                }


                // Activities and opportunities are fetched only with the ContactLeadManagement
                // feature. Otherwise the contact keeps whatever lists it arrived with.
                var loadContactExtValue = await _featureHelper.IsFeatureEnabled(FeatureType.ContactLeadManagement, UserData.ContractorId);
                if (loadContactExtValue)
                {
                    //get activity records
                    await LoadContactActivitiesAsync();
                    //get opportunity records
                    await LoadContactOpportunitiesAsync();
                }

                await GroupItemsAsync();

                ShowErrorScreen = false;
                LoadCompleted = true;
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                // Any failure, including the invalid-contact ArgumentException, ends up here.
                // ShowErrorScreen and LoadCompleted keep whatever values they had before, and
                // IsBusy is cleared in finally.
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
            }

        }

        private async Task LoadContactDetailsInternalAsync()
        {
            // On the project-info path the contact with its details is fetched first, so the
            // validity check below sees the fetched id.
            if (DidNavigateFromProjectInfoPage()) { await LoadAndMapContactWithDetailsAsync(); }

            if (CurrentContact.IsNull() || CurrentContact.ContactId.IsNull())
            {
                throw new ArgumentException("Current Contact must be valid.");
            }

            CurrentContact.HasBeenUpdatedByAddEdit = false;

            // That path already filled in the details, so the separate details request is skipped.
            if (DidNavigateFromProjectInfoPage()) { return; }

            ContactDetails details = await _contactsService.GetContactDetails((int)CurrentContact.ContactId);
            SetContactDetails(details);
        }

        private bool DidNavigateFromProjectInfoPage()
        {
            return _clientId.IsAssigned() && _clientId != -1;
        }

        private async Task LoadAndMapContactWithDetailsAsync()
        {
            ContactWithDetails contactDetails = await _contactsService.GetContactWithDetails(_clientId);
            SetContactDetails(contactDetails);
        }

        /// <summary>
        /// Fills in what the contact lists do not carry: address, e-mails and phone numbers. No
        /// details leave the contact as it is.
        /// </summary>
        private void SetContactDetails(ContactDetails details)
        {
            if (details == null)
                return;

            // The address is shown only when it maps to non-null, non-blank text. The directions
            // button additionally needs the street, postal code or city and state rules.
            CurrentContact.Address = _mapper.Map<AddressDisplayModel>(details.Address);
            ShowAddress = !CurrentContact.Address.IsNull() && !CurrentContact.Address.ToString().IsBlank();
            ShowDirectionsButton = CanGetDirectionsFromAddress();
            CurrentContact.PrimaryEmail = details.Email1;
            CurrentContact.SecondaryEmail = details.Email2;
            // A null phone list becomes an empty one, so ReplaceRange clears the old numbers
            // instead of failing.
            CurrentContact.PhoneNumbers.ReplaceRange(_mapper.Map<List<PhoneNumberDisplayModel>>(details.PhoneNumberList ?? new List<ContactPhoneNumber>()));
            CurrentContact.DetailsHaveBeenSet = true;
        }

        /// <summary>
        /// The project-info path: the contact comes with its details and fills the empty
        /// placeholder, whose phone list the page watches. No contact leaves the placeholder,
        /// which the load then reports as invalid.
        /// </summary>
        private void SetContactDetails(ContactWithDetails contactWithDetails)
        {
            if (contactWithDetails == null)
                return;

            // Maps into the existing placeholder instance and reassigns it, which raises
            // CurrentContact change notification. The cast then reuses the details overload for
            // the address, e-mail and phone fields.
            CurrentContact = _mapper.Map(contactWithDetails, CurrentContact);
            SetContactDetails((ContactDetails)contactWithDetails);
        }

        private async Task LoadContactOpportunitiesAsync()
        {
            var opportunities = await _contactsService.GetContactOpportunities(CurrentContact.ContactId ?? -1);

            if (opportunities.IsEmpty())
            {
                CurrentContact.Opportunities?.Clear();
                return;
            }

            // Newest opened date comes first. Each lookup id is matched in the settings lists, and
            // an id with no match leaves that display field null.
            var displayOpportunities = opportunities.OrderByDescending(i => i.OpenedDate).Select(o =>
            {
                var opportunity = new ContactOpportunityDisplayModel
                {
                    OpportunityProject = o.AssociatedProject,
                    OpportunityId = o.OpportunityId,
                    LeadStage = _contactSettings.LeadStages.GetMatching(o.LeadStageId)?.ConvertToDisplayModel(_mapper),
                    LeadSource = _contactSettings.LeadSources.GetMatching(o.LeadSourceId)?.ConvertToDisplayModel(_mapper),
                    LeadRating = _contactSettings.LeadRatings.GetMatching(o.LeadRatingId)?.ConvertToDisplayModel(_mapper),
                    ProjectType = _contactSettings.LeadProjectTypes.GetMatching(o.ProjectTypeId)?.ConvertToDisplayModel(_mapper),
                    Owner = _contactSettings.ActiveUsers.GetMatching(o.OwnedByUserId)?.ConvertToDisplayModel(_mapper),
                    Notes = o.Notes,
                    ContractDate = o.ContractDate.ToNullableDateTime(),
                    OpenedDate = o.OpenedDate.ToNullableDateTime(),
                    EstimatedSaleDate = o.EstimatedSaleDate.ToNullableDateTime(),
                    ClosedDate = o.ClosedDate.ToNullableDateTime(),
                    SaleProbablity = o.SaleProbability.ToNullableInt(),
                    EstimatedRevenue = o.EstimatedRevenue.ToNullableDecimal(),
                    Title = o.Title

                };

                return opportunity;
            }).ToList();

            CurrentContact.Opportunities.ReplaceRange(displayOpportunities);
        }

        private async Task NavigateToAddOpportunityAsync()
        {
            if (IsBusy) { return; }

            // The -1 ids match the unset value this class uses for contact and client ids. The
            // title starts as the contact's display name.
            var opportunity = new ContactOpportunityDisplayModel
            {
                OpportunityProject = new ProjectBasicInfo { ProjectId = -1 },
                OpportunityId = -1,
                Title = CurrentContact.DisplayName,
                Notes = string.Empty,
                OpenedDate = DateTime.Now,
            };


            NavigationHelper.SendDataToModel<IContactDetailsPageViewModel, IAddEditOpportunityPageViewModel>(_contactSettings);
            await NavigationHelper.NavigateAsync<IAddEditOpportunityPageViewModel>(Navigation, opportunity);
        }

        private async Task NavigateToEditAsync()
        {
            if (IsBusy) { return; }

            // The current contact goes straight to the add/edit contact model, and the navigation
            // data itself is just false.
            NavigationHelper.SendDataToModel<IContactDetailsPageViewModel, IAddEditContactPageViewModel>(_currentContact);
            await NavigationHelper.NavigateAsync<IAddEditContactPageViewModel>(Navigation, false);
        }

        private async Task SendEmailAsync(string email)
        {
            if (email.IsBlank()) { return; }

            _isBlockExecutingAppearingCommand = true;

            email = email + "?bcc=" + ClientConstants.XReplyAddress;
            _device.OpenUri(new Uri("mailto:" + email));

            await Task.CompletedTask;
        }

        private async Task SendSmsAsync(string phoneNumber)
        {
            // Keeps only letters and digits, so "(555) 123-4567" becomes "5551234567". A number
            // that is empty after stripping opens nothing.
            phoneNumber = Regex.Replace(phoneNumber, @"[^0-9a-zA-Z]+", "");

            if (phoneNumber.IsBlank()) { return; }

            _isBlockExecutingAppearingCommand = true;

            _device.OpenUri(new Uri("sms:" + phoneNumber));

            await Task.CompletedTask;
        }

        private async Task ShowAddressLongPressMenuAsync()
        {
            var address = CurrentContact?.Address?.ToString();
            if (address.IsBlank()) { return; }

            // The address is the sheet title and Copy is the only option. Cancelling or any other
            // result does nothing.
            var result = await DisplayActionSheet(address, new[] { CopyTranslation });
            if (result == CopyTranslation)
            {
                await CopyToClipboardAsync(address);
            }
        }

        private async Task ShowEmailLongPressmenuAsync(string email)
        {
            if (email.IsBlank()) { return; }

            var emailTrans = GetTranslation("Email");
            // Choosing Email reuses SendEmailAsync, so the bcc and the block flag apply as they
            // would for a direct tap.
            var result = await DisplayActionSheet(email, new[] { emailTrans, CopyTranslation });
            if (result == emailTrans)
            {
                await SendEmailAsync(email);
            }
            else if (result == CopyTranslation)
            {
                await CopyToClipboardAsync(email);
            }
        }

        private async Task ShowPhoneLongPressMenuAsync(string phoneNumber)
        {
            if (phoneNumber.IsBlank()) { return; }

            var call = GetTranslation("Call");
            var message = GetTranslation("Message");

            // Call dials the raw number, while Message goes through SendSmsAsync, which strips
            // non-alphanumerics first. Copy copies the number as shown.
            var result = await DisplayActionSheet(phoneNumber, new[] { call, message, CopyTranslation });
            if (result == call)
            {
                await CallPhoneNumberAsync(phoneNumber);
            }
            else if (result == message)
            {
                await SendSmsAsync(phoneNumber);
            }
            else if (result == CopyTranslation)
            {
                await CopyToClipboardAsync(phoneNumber);
            }
        }
        #endregion

    }
}
