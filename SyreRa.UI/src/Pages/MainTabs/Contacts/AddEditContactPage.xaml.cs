/*
 * Code-behind for the add/edit contact page, which shows up to twenty phone-entry cells bound to
 * the view model's phone list. Construction selects the model's contact type in the picker. Each
 * time the page appears, the first cells are bound to phone numbers and the rest are hidden. Each
 * time it disappears, those bindings are cleared, so binding and unbinding stay paired with the
 * page's appearance.
 */
using Xamarin.Forms;
using SyreRa.Components.DataEntry;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using MvvmHelpers;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class AddEditContactPage : BaseAppPage<IAddEditContactPageViewModel>
    {
        #region Named elements

        // The elements AddEditContactPage.Layout.cs builds in InitializeComponent.
        private AddEditContactPage AddEditContactsContentPage;
        private StackLayout MainLayout;
        private PickerFieldCell ContactTypePicker;
        private TextFieldCell phone1Entry;
        private TextFieldCell phone2Entry;
        private TextFieldCell phone3Entry;
        private TextFieldCell phone4Entry;
        private TextFieldCell phone5Entry;
        private TextFieldCell phone6Entry;
        private TextFieldCell phone7Entry;
        private TextFieldCell phone8Entry;
        private TextFieldCell phone9Entry;
        private TextFieldCell phone10Entry;
        private TextFieldCell phone11Entry;
        private TextFieldCell phone12Entry;
        private TextFieldCell phone13Entry;
        private TextFieldCell phone14Entry;
        private TextFieldCell phone15Entry;
        private TextFieldCell phone16Entry;
        private TextFieldCell phone17Entry;
        private TextFieldCell phone18Entry;
        private TextFieldCell phone19Entry;
        private TextFieldCell phone20Entry;

        #endregion

        /// <summary>
        /// Upper bound on phone cells the loops visit; numbers beyond this count get no field.
        /// </summary>
        private const int MaxPhoneFields = 20;

        public AddEditContactPage()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since the picker is created there.
            ContactTypePicker.SelectedItem = Model.SelectedContactType;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rebinding on every appearance picks up phone numbers added or removed since the page
            // was last shown.
            BindPhoneFields();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            UnbindPhoneFields();
        }

        private void BindPhoneFields()
        {
            var contactPhones = Model.PhoneNumbers;

            // Runs i from 1 to 20 inclusive, matching the 1-based suffixes in the cells'
            // automation ids.
            for (var i = 1; i < MaxPhoneFields + 1; i++)
            {
                // Only direct children of MainLayout are searched; a cell whose automation id
                // matches none is skipped.
                var phoneEntry = MainLayout.Children.FirstOrDefault(c => c is TextFieldCell cell && cell.TextEntryAutomationId == $"phone{i}Entry") as TextFieldCell;

                if (phoneEntry.IsNull()) continue;

                // With 3 phone numbers, cells 1–3 are bound and cells 4–20 are hidden.
                if (contactPhones.Count < i)
                {
                    phoneEntry.IsVisible = false;

                    continue;
                }

                phoneEntry.IsVisible = true;
                // The index is i - 1 because the cells are numbered from 1 and the list from 0.
                phoneEntry.UpdateBinding(contactPhones[i - 1], nameof(PhoneNumberDisplayModel.PhoneTypeText), nameof(PhoneNumberDisplayModel.PhoneNumber));
                phoneEntry.ForceLayout();
            }
        }

        private void UnbindPhoneFields()
        {
            for (var i = 1; i < MaxPhoneFields + 1; i++)
            {
                var contactEntry = MainLayout.Children.FirstOrDefault(c => c is TextFieldCell cell && cell.TextEntryAutomationId == $"phone{i}Entry") as TextFieldCell;

                if (contactEntry.IsNull()) continue;

                // Clears the context before removing bindings, so the cell no longer points at the
                // phone model.
                contactEntry.BindingContext = null;
                contactEntry.RemoveBindings();
            }
        }
    }
}
