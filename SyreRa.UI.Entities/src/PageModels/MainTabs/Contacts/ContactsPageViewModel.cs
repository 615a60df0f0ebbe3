/*
 * Loads contact settings, contact types and contacts, narrows the contacts first by the chosen
 * contact type and then by search text, and publishes the result as lettered groups.
 * LoadDataInternalAsync is the shared pipeline: Load and Retry set the busy flags and call it,
 * Refresh calls it under IsRefreshing, and each passes its own minimum interval between contact
 * fetches. The lists _allContacts, _filteredContacts and _searchResults feed each other in that
 * order, so type filtering must run before searching, and both must run before
 * SetupContactsForDisplay. The current contact, the available types and the selected filter type
 * live on the injected contact helper, whose HasBeenUpdatedByAddEdit flag forces the next load to
 * fetch again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using FFImageLoading;
using MvvmHelpers;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Contacts
{
    public class ContactsPageViewModel : NavigatingViewModel, IContactsPageViewModel
    {
        #region Commands

        public ICommand AddContact { get; }
        public ICommand CancelSearch { get; }
        public ICommand ItemSelected { get; }
        public ICommand NavigateToFilterPage { get; }
        public ICommand RefreshData { get; }

        #endregion

        #region Fields

        private readonly ICurrentContactHelper _contactHelper;
        private readonly IContactsService _contactsService;
        private readonly IImageService _imageService;
        private readonly ISettingsService _settingsService;
        private readonly IMapper _mapper;
        private ContactSettings _contactSettings;
        /// <summary>
        /// _filteredContacts can be the same list instance as _allContacts when the all-types
        /// filter is selected, and _searchResults can be the same instance as _filteredContacts
        /// when the search is blank, so clearing one of them can empty another.
        /// </summary>
        private List<FullContactDisplayModel> _allContacts = new List<FullContactDisplayModel>();
        private List<FullContactDisplayModel> _filteredContacts = new List<FullContactDisplayModel>();
        private List<FullContactDisplayModel> _searchResults = new List<FullContactDisplayModel>();
        private string _searchText;
        private bool _showAddToolbarItem;
        private bool _showCancel;
        private bool _showFilterButton;
        private bool _showNoResults;
        private bool _showSearchButtons;
        /// <summary>
        /// Set when the contact fetch or the contact type load fails part way, reset at the start
        /// of each pass of LoadDataInternalAsync, and copied into ShowErrorScreen when the pass
        /// ends.
        /// </summary>
        private bool _subLoadFailed;

        #endregion

        #region Constructors

        public ContactsPageViewModel(
            IContactsService contactsService,
            ICurrentContactHelper contactHelper,
            IImageService imageService,
            ISettingsService settingsService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper,
            IMapper mapper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _contactHelper = contactHelper;
            _imageService = imageService;
            _settingsService = settingsService;
            _mapper = mapper;
            _contactsService = contactsService;
            AddContact = BaseCommand.FromTask(AddContactAsync);
            CancelSearch = BaseCommand.FromTask(CancelSearchAsync);
            Contacts = new ObservableRangeCollection<Grouping<char, FullContactDisplayModel>>();
            Load = BaseCommand.FromTask(LoadDataAsync);
            ItemSelected = BaseCommand.FromTask<FullContactDisplayModel>(ItemSelectedAsync);
            RefreshData = BaseCommand.FromTask(RefreshDataAsync);
            Retry = BaseCommand.FromTask(RetryLoadingDataAsync);
            NavigateToFilterPage = BaseCommand.FromTask(NavigateToFilterPageAsync);
            SearchText = string.Empty;
            ShowSearchButtons = true;
            ShowFilterButton = true;
            ShowCancel = false;
            ShowErrorScreen = false;
            ShowAddToolbarItem = false;
            ShowNoResultsScreen = false;
            // The command parameter is cast to string, so the view must bind the search text
            // itself as the parameter.
            TextChanged = BaseCommand.FromTask(async (object s) => await TextChangedAsync((string)s));
        }

        #endregion

        #region Extras

        public ICommand TextChanged { get; }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public ObservableRangeCollection<Grouping<char, FullContactDisplayModel>> Contacts { get; }

        public bool ShowAddToolbarItem
        {
            get => _showAddToolbarItem;
            private set
            {
                _showAddToolbarItem = value;
                OnPropertyChanged(nameof(ShowAddToolbarItem));
            }
        }

        public bool ShowCancel
        {
            get => _showCancel;
            private set
            {
                _showCancel = value;
                // Writes the filter button's backing field directly, so the two flags stay
                // opposite: showing Cancel hides the filter button. Both notifications are raised.
                _showFilterButton = !_showCancel;
                OnPropertyChanged(nameof(ShowFilterButton));
                OnPropertyChanged(nameof(ShowCancel));
            }
        }

        public bool ShowFilterButton
        {
            get => _showFilterButton;
            private set
            {
                _showFilterButton = value;
                OnPropertyChanged(nameof(ShowFilterButton));
            }
        }

        public bool ShowNoResultsScreen
        {
            // This reads false while busy. The value is re-read when this setter raises a
            // notification and when a load finishes.
            get => _showNoResults && !IsBusy;
            set
            {
                _showNoResults = value;
                OnPropertyChanged(nameof(ShowNoResultsScreen));
            }
        }

        public bool ShowSearchButtons
        {
            get => _showSearchButtons;
            // Unlike the other flags, this goes through SetProperty, which raises a notification
            // only when the value actually changes.
            private set => SetProperty(ref _showSearchButtons, value, nameof(ShowSearchButtons));
        }

        /// <summary>
        /// Resets backing fields rather than properties, so no change notifications are raised for
        /// SearchText or the flags; the UI only sees the emptied Contacts collection.
        /// </summary>
        protected override Task ClearModelData()
        {
            _contactHelper.CurrentContact = null;
            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.CurrentFilterType = null;
            Contacts.Clear();
            _allContacts.Clear();
            _filteredContacts.Clear();
            _searchResults.Clear();
            _searchText = string.Empty;
            _showSearchButtons = _showNoResults = _showCancel = _showAddToolbarItem = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sorts by last name and then first name, groups by NameSort, and keys each group by the
        /// first character of its NameSort value. GroupBy keeps the order in which keys first
        /// appear, so groups follow the sorted names. NameSort must be non-empty, because First()
        /// needs a character.
        /// </summary>
        private static List<Grouping<char, FullContactDisplayModel>> GetGroupedContacts(IEnumerable<FullContactDisplayModel> contactList)
        {
            return contactList.OrderBy(x => x.LastName).ThenBy(c => c.FirstName).GroupBy(contact => contact.NameSort)
                .Select(contactGroup => new Grouping<char, FullContactDisplayModel>(contactGroup.Key.First(), contactGroup)).ToList();
        }

        private async Task AddContactAsync()
        {
            // Ignored while a load is running.
            if (IsBusy) return;
            // The add/edit page receives a blank contact whose contact id and address id are both
            // -1.
            var newContact = new FullContactDisplayModel { Address = new AddressDisplayModel { AddressId = -1 }, ContactId = -1 };
            NavigationHelper.SendDataToModel<IContactsPageViewModel, IAddEditContactPageViewModel>(newContact);
            await NavigationHelper.NavigateAsync<IAddEditContactPageViewModel>(Navigation, true);
        }

        private async Task CancelSearchAsync()
        {
            SearchText = string.Empty;
            ShowCancel = false;
            ShowFilterButton = true;
            // A blank search makes _searchResults the type-filtered list again before the display
            // is rebuilt.
            await FilterBySearchString(string.Empty);
            SetupContactsForDisplay();
        }

        /// <summary>
        /// Completes without awaiting anything real; the async shape only matches the other
        /// pipeline steps.
        /// </summary>
        private async Task FilterBySearchString(string text)
        {
            if (text.IsBlank())
            {
                _searchResults = _filteredContacts;
                return;
            }

            _searchResults = _filteredContacts.Where(c => IsAMatch(text, c)).ToList();

            await Task.CompletedTask;
        }

        private async Task FilterContactsAsync()
        {
            // -9999 is the id of the "All Contact Types" item that LoadContactTypesAsync adds, and
            // choosing it keeps every contact. CurrentFilterType must be non-null here, and
            // LoadContactTypesAsync sets it earlier in the same pass.
            _filteredContacts = _contactHelper.CurrentFilterType.ItemId == -9999
                ? _allContacts
                : _allContacts.Where(i => i.ContactTypeId == _contactHelper.CurrentFilterType.ItemId).ToList();

            await Task.CompletedTask;
        }

        private async Task<List<FullContactDisplayModel>> GetContactList()
        {
            var contacts = await _contactsService.GetContacts();
            // An empty result counts as a failure. It shows a message, sets _subLoadFailed and
            // returns an empty list, so a user with no contacts also ends on the error screen.
            if (!contacts.IsEmpty()) return contacts.Select(GetContactModel).ToList();

            ShowErrorMessage("Please check your connection or try again later.");
            _subLoadFailed = true;
            return new List<FullContactDisplayModel>();
        }

        private FullContactDisplayModel GetContactModel(Contact contact)
        {
            // IsBelroVikUser is true for every BelroVikUserOId except -1.
            var model = new FullContactDisplayModel { ContactId = contact.ContactId, ContactTypeId = contact.ContractorContactTypeId, ContactTypeName = contact.ContractorContactTypeName, Company = contact.CompanyName, FirstName = contact.FirstName, LastName = contact.LastName, ImageUrl = contact.ImageUrl, IsBelroVikUser = !(contact.BelroVikUserOId == -1) };
            return model;
        }

        /// <summary>
        /// The match is a case-insensitive substring test. Text containing a space is first tried
        /// against "first last" and "last first". For example, "smith jo" matches John Smith
        /// through "smith john". After that, a match in the first name, last name or company alone
        /// is enough, so "van d" still matches the last name "Van Dyke".
        /// </summary>
        private bool IsAMatch(string text, FullContactDisplayModel c)
        {
            var lower = text.ToLowerInvariant();

            if (lower.Contains(' '))
            {
                var fullName = (c.FirstName + " " + c.LastName).ToLowerInvariant();
                if (fullName.IsPopulated() && fullName.Contains(lower)) return true;

                fullName = (c.LastName + " " + c.FirstName).ToLowerInvariant();
                if (fullName.IsPopulated() && fullName.Contains(lower)) return true;
            }

            var firstNameMatches = !c.FirstName.IsBlank() && c.FirstName.ToLowerInvariant().Contains(lower);
            var lastNameMatches = !c.LastName.IsBlank() && c.LastName.ToLowerInvariant().Contains(lower);
            var companyMatches = !c.Company.IsBlank() && c.Company.ToLowerInvariant().Contains(lower);

            return firstNameMatches || lastNameMatches || companyMatches;
        }

        private async Task ItemSelectedAsync(FullContactDisplayModel contactModel)
        {
            LogEvent("Contact Selected", "Contact ID", contactModel.ContactId.ToString());
            // The helper's current contact, the display model and the loaded settings are all
            // handed to the details page before navigating, tagged with the Contacts parent key.
            _contactHelper.CurrentContact = _mapper.Map<FullContact>(contactModel);
            NavigationHelper.SendDataToModel<IContactsPageViewModel, IContactDetailsPageViewModel>(contactModel, ParentPageKey.Contacts);
            NavigationHelper.SendDataToModel<IContactsPageViewModel, IContactDetailsPageViewModel>(_contactSettings, ParentPageKey.Contacts);
            await NavigationHelper.NavigateAsync<IContactDetailsPageViewModel>(Navigation, ParentPageKey.Contacts);
        }

        private async Task LoadContactSettingsAsync(int secondsBetweenLoads)
        {
            // Settings are fetched again only when NeedsToRefresh reports that 300 seconds have
            // passed; every caller passes 300, whatever interval it uses for contacts.
            if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads))) return;

            _contactSettings = await _settingsService.GetContactSettings();
        }

        private async Task LoadContactsInternalAsync(int secondsBetweenLoads)
        {
            // The add/edit flag is read before anything else, so a saved edit forces a fetch even
            // inside the interval. Without it, the fetch is skipped only when contacts are already
            // shown and the interval has not elapsed.
            var forceRefresh = _contactHelper.HasBeenUpdatedByAddEdit;
            _contactHelper.CurrentContact = null;
            if (!forceRefresh && Contacts.Any() && !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads))) return;

            _allContacts = await GetContactList();

            if (!_allContacts.IsEmpty())
            {
                // LastRefreshTime moves only when contacts arrive, so an empty result does not
                // delay the next attempt.
                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
            }

            // Cleared after the fetch whatever its outcome, so one edit forces only one fetch.
            _contactHelper.HasBeenUpdatedByAddEdit = false;
        }

        private async Task LoadContactTypesAsync()
        {
            // The add button stays hidden until contact types are known.
            ShowAddToolbarItem = false;
            // Cached types are reused when the helper holds at least one real type (any id other
            // than the -1 placeholder) and fewer than 15 seconds have passed.
            if (_contactHelper.AvailableContactTypes.Any(c => c.ItemId != -1) && !NeedsToRefresh(TimeSpan.FromSeconds(15)))
            {
                ShowAddToolbarItem = true;
                return;
            }

            // Reads from _contactSettings, so LoadContactSettingsAsync must have filled it first.
            var availableContactTypes = _contactSettings.ContactTypes;

            if (availableContactTypes.IsNull())
            {
                ErrorHappened(new Exception("Unable to load contact types"));
                // When no types load, a single placeholder with id -1 is shown instead, and the
                // cache check above treats that placeholder as nothing loaded.
                availableContactTypes = new List<GenericListItem> { new GenericListItem { ItemId = -1, ItemText = "No contact types found." } };
                _subLoadFailed = true;
            }

            // The item is added to the settings' own type list, and this check keeps repeated
            // loads from adding "All Contact Types" twice.
            if (availableContactTypes.All(i => i.ItemId != -9999))
            {
                availableContactTypes.Add(new GenericListItem { ItemId = -9999, ItemText = "All Contact Types" });
            }

            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.AvailableContactTypes.AddRange(availableContactTypes);
            // A filter the user already chose survives a reload; otherwise the all-types item
            // becomes the default.
            _contactHelper.CurrentFilterType = _contactHelper.CurrentFilterType ?? _contactHelper.AvailableContactTypes.First(t => t.ItemId == -9999);

            ShowAddToolbarItem = true;

            await Task.CompletedTask;
        }

        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            // Contacts are fetched again at most every 300 seconds on a normal load.
            await LoadDataInternalAsync(300);
        }

        private async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                _subLoadFailed = false;
                await LoadContactSettingsAsync(300);
                await LoadContactTypesAsync();
                await LoadContactsInternalAsync(secondsBetweenLoads);
                // When no contacts arrived, the filtered lists and displayed groups keep their
                // previous contents.
                if (_allContacts.Any())
                {
                    // Image work is paused while the grouped list is rebuilt and resumed
                    // afterwards.
                    _imageService.SetPauseWork(true);
                    await FilterContactsAsync();
                    await FilterBySearchString(SearchText);
                    SetupContactsForDisplay();
                    _imageService.SetPauseWork(false);
                }

                LoadCompleted = true;
                ShowErrorScreen = _subLoadFailed;
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
                // The ShowNoResultsScreen getter depends on IsBusy, so it must be re-read once
                // busy is cleared.
                OnPropertyChanged(nameof(ShowNoResultsScreen));
            }
        }

        private async Task NavigateToFilterPageAsync()
        {
            if (IsBusy) return;
            await NavigationHelper.NavigateAsync<IContactFilterPageViewModel>(Navigation);
        }

        public override void ReceiveData<T>(object dataToReceive)
        {
            // Data is accepted only when T is the concrete AddEditContactPageViewModel type and
            // the payload is a FullContactDisplayModel.
            if (typeof(T) != typeof(AddEditContactPageViewModel) ||
                !(dataToReceive is FullContactDisplayModel model)) return;

            // A contact with a known id is updated in place; any other contact is appended.
            // Contacts is not rebuilt here, so the change shows after the next pass through
            // LoadDataInternalAsync.
            var contactToEdit = _allContacts.FirstOrDefault(c => c.ContactId == model.ContactId);

            if (!contactToEdit.IsNull())
            {
                contactToEdit.CopyValuesFrom(model);
                return;
            }

            _allContacts.Add(model);
        }

        private async Task RefreshDataAsync()
        {
            IsRefreshing = true;
            // A one-second interval means a pull-to-refresh nearly always fetches again. IsBusy is
            // left unchanged, so the no-results flag still reads through.
            await LoadDataInternalAsync(1);
            IsRefreshing = false;
        }

        private async Task RetryLoadingDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            // Same as Load, but with a one-second interval, so a retry fetches again almost at
            // once.
            await LoadDataInternalAsync(1);
        }

        private void SetupContactsForDisplay()
        {
            var contacts = _searchResults ?? _filteredContacts;
            // The no-results screen shows whenever the search leaves nothing, including when the
            // type filter alone has removed every contact.
            ShowNoResultsScreen = _searchResults is null || _searchResults.Any() is false;
            Contacts.ReplaceRange(GetGroupedContacts(contacts));
        }

        private async Task TextChangedAsync(string text)
        {
            // Searching reuses the type-filtered list already in memory; nothing is fetched.
            await FilterBySearchString(text);
            SetupContactsForDisplay();
        }

        #endregion
    }
}
