/*
 * Lets the user add a new contact or edit an existing one. ReceiveData must run first: it keeps
 * the incoming contact as an untouched original and a clone as the edit target, which every bound
 * property reads and writes. TransferredData picks add or edit mode and the title. The Load
 * command pads the phone list with empty work and mobile entries. The UpdateContact command
 * validates the fields, strips blank phones, maps both contacts and sends them to the contacts
 * service. On success it updates the shared current-contact helper, passes the contact to the
 * details page and navigates there.
 */
using System;
using System.Collections.Generic;
using MvvmHelpers;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Contacts
{
    /// <summary>
    ///     The ViewModel for the Add/edit Contact page
    /// </summary>
    public sealed class AddEditContactPageViewModel : NavigatingViewModel, IAddEditContactPageViewModel
    {
        #region Static Methods

        /// <summary>
        /// Builds an unsaved placeholder row: PhoneId -1 and an empty number, with PhoneTypeId 1,
        /// the id the load logic treats as mobile.
        /// </summary>
        private static PhoneNumberDisplayModel GetEmptyMobilePhone()
        {
            return new PhoneNumberDisplayModel
            {
                Extension = string.Empty,
                PhoneId = -1,
                PhoneNumber = string.Empty,
                PhoneTypeId = 1,
                PhoneTypeText = "Mobile"
            };
        }

        /// <summary>
        /// Same placeholder shape as the mobile one, but with PhoneTypeId 2 and the "Work" label,
        /// so the page can offer a work row.
        /// </summary>
        private static PhoneNumberDisplayModel GetEmptyWorkPhone()
        {
            return new PhoneNumberDisplayModel
            {
                Extension = string.Empty,
                PhoneId = -1,
                PhoneNumber = string.Empty,
                PhoneTypeId = 2,
                PhoneTypeText = "Work"
            };
        }

        /// <summary>
        /// A blank address counts as valid, which keeps both email fields optional at this step.
        /// Otherwise the whole string must match the pattern, ignoring case.
        /// </summary>
        private static bool IsValidEmail(string e)
        {
            return e.IsBlank()
                   || System.Text.RegularExpressions.Regex.IsMatch(e,
                       @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                       System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        #endregion

        #region Fields

        private readonly ICurrentContactHelper _contactHelper;
        private readonly IContactsService _contactsService;
        private readonly IToastHelper _toastHelper;
        private readonly IMapper _mapper;

        private AddressDisplayModel _address;

        private bool _isNewContact;

        private bool _isEditingPrimaryEmailAllowed;

        /// <summary>
        /// Snapshot as received. It is only read here, for the IsBelroVikUser checks, and is passed
        /// beside the edited copy when saving.
        /// </summary>
        private FullContactDisplayModel _originalContact;
        /// <summary>
        /// Clone of the original that every bound property reads and writes. It stays null until
        /// ReceiveData runs, and the getters dereference it without a check.
        /// </summary>
        private FullContactDisplayModel _updatedContact;

        #endregion

        #region Properties

        /// <inheritdoc />
        public ObservableRangeCollection<SelectableItemDisplayModel> ContactTypes { get; set; } = new();

        #endregion

        #region Constructors

        /// <inheritdoc />
        public AddEditContactPageViewModel(IContactsService contactsService, ICurrentContactHelper contactHelper,
            IToastHelper toastHelper, IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper, IMapper mapper) :
            base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _contactsService = contactsService;
            _contactHelper = contactHelper;
            _toastHelper = toastHelper;
            _mapper = mapper;
            Load = BaseCommand.FromTask(LoadInitialDataAsync);
            PhoneNumbers = new ObservableRangeCollection<PhoneNumberDisplayModel>();
            UpdateContact = BaseCommand.FromTask(UpdateContactAsync);
            PrimaryEmailTapped = BaseCommand.FromTask(HandlePrimaryEmailTappedAsync);
        }

        #endregion

        #region INavigates Methods

        /// <inheritdoc />
        public override object TransferredData
        {
            set
            {
	            // Only a boolean true means "add". Any other value, including null or a non-bool,
	            // puts the page in edit mode.
	            if (value is bool boolValue)
		            _isNewContact = boolValue;
	            else
		            _isNewContact = false;
	            Title = _isNewContact ? GetTranslation("AddContact") : GetTranslation("EditContact");
            }
        }

        /// <inheritdoc />
        protected override Task ClearModelData()
        {
            // Resets the shared helper's current contact, available types and filter, so the next
            // screen using the helper starts without this page's state.
            _contactHelper.CurrentContact = null;
            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.CurrentFilterType = null;
            return Task.CompletedTask;
        }

        #endregion

        #region Methods

        private async Task DisplayValidationErrorMessage(ValidationErrorModel model)
        {
	        await DisplayMessage(model.Title, model.Content);
        }
        private async Task HandlePrimaryEmailTappedAsync()
        {
            // The alert is shown only when editing is blocked. When editing is allowed, tapping
            // does nothing extra.
            if (IsEditingPrimaryEmailAllowed)
            {
                return;
            }

            await _toastHelper.DisplayLongAlert(
                "Oops! This contact is a SyreRa User. Please go to the desktop app to change primary email.");
        }

        private async Task LoadInitialDataAsync()
        {
	        IsBusy = true;
	        LoadCompleted = false;
            try
            {
                // When the contact already has a phone list, this is that same collection, so the
                // placeholders below are added to the contact itself. UpdateContactAsync later
                // strips the blank ones out. Without a contact, a throwaway list is used.
                var numbers = _updatedContact?.PhoneNumbers ?? new ObservableRangeCollection<PhoneNumberDisplayModel>();
                // Example: an empty list becomes [Work, Mobile], so the page always shows at least
                // two rows.
                if (numbers.IsEmpty())
                {
                    numbers.AddRange(new[] { GetEmptyWorkPhone(), GetEmptyMobilePhone() });
                }
                else
                if (numbers.Count < 2)
                {
                    if (numbers.First().PhoneTypeId == 1) // "mobile"
                    {
                        numbers.Insert(0, GetEmptyWorkPhone());
                    }
                    else // "work" (or something else)
                    {
                        numbers.Add(GetEmptyMobilePhone());
                    }
                }
                else
                if (numbers.All(n => n.PhoneTypeId != 1) && numbers.Count < 20)
                {
                    numbers.Add(GetEmptyMobilePhone());
                }

                Address = _updatedContact?.Address;

                // The bound collection receives the same item objects, so numbers typed on the
                // page land in the contact's own phone entries.
                PhoneNumbers.ReplaceRange(numbers);
                // This reads _originalContact unguarded. If ReceiveData has not run, the exception
                // falls into the catch and load is not marked complete.
                IsEditingPrimaryEmailAllowed = !_originalContact.IsBelroVikUser;
                ShowErrorScreen = false;
                LoadCompleted = true;
            }
            catch (Exception e)
            {
                
                ErrorHappened(e);
            }
            finally
            {
                IsBusy = false;
            }
            await Task.CompletedTask;
        }

        private async Task UpdateContactAsync()
        {
	        IsBusy = true;
            try
            {
	            //do checks
	            var validationModel = await ValidateUIAsync();
	            // Validation failures are shown as a dialog and stop the save. The service is not
	            // called.
	            if (validationModel != null)
	            {
		            IsBusy = false;
		            await DisplayValidationErrorMessage(validationModel);
                    return;
	            }

                // Drops the empty placeholder rows added during load. The filtered list is built
                // before the Clear, because filtering afterwards would see an empty collection.
                var numbers = _updatedContact.PhoneNumbers.Where(p => !p.PhoneNumber.IsBlank()).ToList();
                _updatedContact.PhoneNumbers.Clear();
                _updatedContact.PhoneNumbers.AddRange(numbers);

                var originalContact = _mapper.Map<FullContact>(_originalContact);
                var updatedContact = _mapper.Map<FullContact>(_updatedContact);

                var result = await _contactsService.UpdateContact(originalContact, updatedContact);

	            // Only an explicit true counts. A null or false ValidationError continues with the
	            // save.
	            if (result.ValidationError == true)
	            {
		            ValidationErrorModel validationError = new ValidationErrorModel();
		            validationError.Title = GetTranslation("Default_Error_Title");
		            validationError.Content = GetTranslation("UpdateContactError");
		            await DisplayValidationErrorMessage(validationError);
                    return;
	            }

                // An ItemId of -1 leaves the existing ContactId in place. Any other value is
                // written back as the contact's id, as it would be for a newly created contact.
                if (result.ItemId != -1)
                    _updatedContact.ContactId = result.ItemId;
	            _updatedContact.DetailsHaveBeenSet = true;
	          
	            _contactHelper.UpdateCurrent(_mapper.Map<FullContact>(_updatedContact));
	            _contactHelper.HasBeenUpdatedByAddEdit = true;
	            NavigationHelper.SendDataToModel<IAddEditContactPageViewModel, IContactDetailsPageViewModel>(
		            _updatedContact, ParentPageKey.Contacts);
	            // A new contact replaces this page with the details page. An edited contact just
	            // pops back to the page it came from.
	            if (_isNewContact)
		            await NavigationHelper.NavigateAndRemovePreviousAsync<IContactDetailsPageViewModel>(Navigation,
			            ParentPageKey.Contacts, null);
	            else
		            await NavigationHelper.PopAsync(Navigation);
            }
            catch (Exception e)
            {
	            ErrorHappened(e);
	            // This runs after ErrorHappened, so the user gets the dialog below instead of the
	            // error screen.
	            ShowErrorScreen = false;
                ValidationErrorModel validationError = new ValidationErrorModel();
	            validationError.Title = "Error";
	            validationError.Content = "There was a problem updating the contact. Please try again later.";
	            await DisplayValidationErrorMessage(validationError);
            }
            finally
            {
	            IsBusy = false;
            }
        }

        /// <summary>
        /// Returns null when the fields pass, or a model holding the first failing message. Checks
        /// run in this order: email format, then the BelroVik-user requirements, then the general
        /// name rule.
        /// </summary>
        private async Task<ValidationErrorModel> ValidateUIAsync()
        {
	        // some magic from https://mailboxvalidator.com/resources/articles/acceptable-email-address-syntax-rfc-5322/
	        var validationModel = new ValidationErrorModel { Title = GetTranslation("Error_Title_Oops") };
	        if (!IsValidEmail(PrimaryEmail) || !IsValidEmail(SecondaryEmail))
	        {
		        validationModel.Content = GetTranslation("Error_Content_Invalid_Email");;
		        return validationModel;
	        }

	        // CoCon users must have bother first and last name and a primary email;
	        // NonCoCon users must have at least first or last name; both types can have a secondary email;
	        if (_originalContact.IsBelroVikUser)
	        {

                // For these users a primary email and both names are required. Example: first name
                // "Ann" with a blank last name fails here with the first-and-last-name message.
                if (PrimaryEmail.IsBlank())
                {
                    validationModel.Content = GetTranslation("Error_Content_Require_Email");;
                    return validationModel;
                }
                if (FirstName.IsBlank() || LastName.IsBlank())
                {
                    validationModel.Content = GetTranslation("Error_Content_Require_First_And_Last_Name");;
                    return validationModel;
                }
            }
	        // Every contact needs at least one name. Example: a blank first name with last name
	        // "Lee" passes.
	        if (FirstName.IsBlank() && LastName.IsBlank())
	        {
		        validationModel.Content = GetTranslation("Error_Content_Require_First_Or_Last_Name");;
		        return validationModel;
            }

	        await Task.CompletedTask;
	        return null;
        }

        #endregion

        #region Utilites
        /// <summary>
        /// Builds the picker items from the helper's types, leaving out the -9999 entry and making
        /// sure a -8888 "None" entry exists.
        /// </summary>
        private void InitializeContactTypes()
        {
            // Note: we need to remove the contact type "All" since we do not support filtering by contact types in AddEditContactPage
            var types = _contactHelper.AvailableContactTypes
                .Where(c => c.ItemId != -9999).ToList();
            // With no types left, the picker is emptied and no "None" entry is added.
            if (!types.Any())
            {
                ContactTypes.Clear();
                return;
            }

            if (types.All(i => i.ItemId != -8888))
            {
                types.Add(new GenericListItem { ItemId = -8888, ItemText = "None" });
            }
            // The picker is replaced only when some type is not already in it, sorted ascending by
            // ItemId. If every type is present, the current items stay as they are.
            if (types.Any(t => ContactTypes.All(ct => ct.TypeId != t.ItemId)))
                ContactTypes.ReplaceRange(types.OrderBy(i => i.ItemId).Select(o => o.ConvertToDisplayModel(_mapper)));
            var curType = SelectedContactType;
            var curId = curType != null ? curType.TypeId : -9999;
            // If the contact currently resolves to the "None" entry, it is stored as no type: id
            // -1 and an empty name.
            if (curId == -8888)
            {
                _updatedContact.ContactTypeId = -1;
                _updatedContact.ContactTypeName = string.Empty;
            }
        }
        #endregion


        #region INavigatingViewModel Methods

        /// <inheritdoc />
        public override void ReceiveData<T>(object dataToReceive)
        {
	        // Payloads of any other type are ignored, which leaves earlier contact state in place.
	        if (!(dataToReceive is FullContactDisplayModel originalModel))
		        return;
	        _originalContact = originalModel;
	        // Edits go to a clone, so the original keeps the pre-edit values that are sent to the
	        // service beside the edited contact.
	        _updatedContact = _originalContact.Clone();
            InitializeContactTypes();
        }

        #endregion

        #region IAddEditContactPageViewModel Properties

        string IAddEditContactPageViewModel.Title => Title;

        /// <inheritdoc />
        public AddressDisplayModel Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        /// <inheritdoc />
        public string Company
        {
            get => _updatedContact.Company;
            set
            {
	            _updatedContact.Company = value;
                OnPropertyChanged(nameof(Company));
            }
        }

        /// <inheritdoc />
        public string FirstName
        {
            get => _updatedContact.FirstName;
            set
            {
	            _updatedContact.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        /// <inheritdoc />
        public string ImageUrl
        {
            // When the contact has no image, the placeholder name is written into the contact
            // itself, not just returned.
            get => _updatedContact.ImageUrl ??= "Camera.png";
            set
            {
	            _updatedContact.ImageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        /// <inheritdoc />
        public bool IsEditingPrimaryEmailAllowed
        {
            get => _isEditingPrimaryEmailAllowed;
            set
            {
                _isEditingPrimaryEmailAllowed = value;
                OnPropertyChanged(nameof(IsEditingPrimaryEmailAllowed));
            }
        }

        /// <inheritdoc />
        public string LastName
        {
            get => _updatedContact.LastName;
            set
            {
	            _updatedContact.LastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        /// <inheritdoc />
        public ObservableRangeCollection<PhoneNumberDisplayModel> PhoneNumbers { get; set; }

        /// <inheritdoc />
        public string PrimaryEmail
        {
            get => _updatedContact.PrimaryEmail;
            set
            {
	            _updatedContact.PrimaryEmail = value;
                OnPropertyChanged(nameof(PrimaryEmail));
            }
        }

        /// <inheritdoc />
        public ICommand PrimaryEmailTapped { get; }

        /// <inheritdoc />
        public string SecondaryEmail
        {
            get => _updatedContact.SecondaryEmail;
            set
            {
	            _updatedContact.SecondaryEmail = value;
                OnPropertyChanged(nameof(SecondaryEmail));
            }
        }

        /// <inheritdoc />
        public SelectableItemDisplayModel SelectedContactType
        {
            // Resolves the contact's stored type id against the picker items. It returns null when
            // no item has that id, such as -1.
            get => ContactTypes.FirstOrDefault(c => c.TypeId == _updatedContact.ContactTypeId);
            set
            {
	            if (value == null) return;
	            // Only positive ids are stored as real types. The "None" entry (-8888) and any
	            // other non-positive id are stored as -1 with an empty name.
	            if (value.TypeId > 0)
	            {
		            _updatedContact.ContactTypeId = value.TypeId;
		            _updatedContact.ContactTypeName = value.Description;
	            }
	            else
	            {
		            _updatedContact.ContactTypeId = -1;
		            _updatedContact.ContactTypeName = string.Empty;
	            }
                // Re-reads through the getter. When the stored id matches no picker item, as with
                // -1, no change notification is raised.
                if (SelectedContactType == null) return;
                OnPropertyChanged(nameof(SelectedContactType));
            }
        }

        /// <inheritdoc />
        public ICommand UpdateContact { get; }

        #endregion
    }
}
