/*
 * Builds the add/edit contact page in code. It creates a vertical stack of section headers, text
 * cells, a contact type picker, twenty phone cells and e-mail and address cells, then wraps the
 * stack in a scroll view inside a templated content view. Most bindings use the page as their
 * source with "Model." paths, while phone cells bind to their own BindingContext. Resource lookups
 * check the page dictionary before the application one.
 */
using System;
using System.ComponentModel;
using SyreRa.Components.DataEntry;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.Components.Toolbar;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    [DesignTimeVisible(false)]
    public sealed partial class AddEditContactPage : BaseAppPage<IAddEditContactPageViewModel>
    {
        /// <summary>
        /// The Done item is hidden while Model.IsAppOffline is true because its visibility goes
        /// through the inverting converter. MainLayout must be assigned before the first
        /// AddPhoneField call.
        /// </summary>
        private void InitializeComponent()
        {
            AddEditContactsContentPage = this;
            SetBinding(Page.TitleProperty, new Binding("Model.Title", source: this));

            var updateContactToolbarItem = new HideableToolbarItem
            {
                Text = Translate("Done"),
                AutomationId = "updateContactToolbarItem"
            };
            updateContactToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("Model.UpdateContact", source: this));
            updateContactToolbarItem.SetBinding(
                HideableToolbarItem.IsVisibleProperty,
                new Binding("Model.IsAppOffline", converter: (IValueConverter)FindStaticResource("BoolToInvertBool"), source: this));
            ToolbarItems.Add(updateContactToolbarItem);

            MainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)FindStaticResource("Color07"),
                Spacing = 0d
            };

            MainLayout.Children.Add(CreateHeader("PersonalInformation", "personalInformationHeader"));

            var firstNameField = CreateTextField("FirstName", Keyboard.Text, "Model.FirstName", "firstNameDisplay", "firstNameEntry", "focusFirstNameAction");
            firstNameField.HasInitialFocus = true;
            MainLayout.Children.Add(firstNameField);

            MainLayout.Children.Add(CreateTextField("LastName", Keyboard.Text, "Model.LastName", "lastNameDisplay", "lastNameEntry", "focusLastNameAction"));
            MainLayout.Children.Add(CreateTextField("Company", Keyboard.Text, "Model.Company", "companyDisplay", "companyEntry", "focusCompanyAction"));

            ContactTypePicker = new PickerFieldCell
            {
                PromptLabelAutomationId = "contactTypeDisplay",
                PickerAutomationId = "contactTypeSelector",
                PickerTitle = Translate("SelectContactType")
            };
            ContactTypePicker.SetValue(PickerFieldCell.PromptLabelTextProperty, "Contact Type");
            ContactTypePicker.SetValue(PickerFieldCell.PickerItemDisplayPropertyNameProperty, "Description");
            ContactTypePicker.SetBinding(PickerFieldCell.PickerSourceProperty, new Binding("Model.ContactTypes", source: this));
            ContactTypePicker.SetBinding(PickerFieldCell.SelectedItemProperty, new Binding("Model.SelectedContactType", source: this));
            MainLayout.Children.Add(ContactTypePicker);

            MainLayout.Children.Add(CreateHeader("ContactInformation", "contactInformationHeader"));

            phone1Entry = AddPhoneField(1);
            phone2Entry = AddPhoneField(2);
            phone3Entry = AddPhoneField(3);
            phone4Entry = AddPhoneField(4);
            phone5Entry = AddPhoneField(5);
            phone6Entry = AddPhoneField(6);
            phone7Entry = AddPhoneField(7);
            phone8Entry = AddPhoneField(8);
            phone9Entry = AddPhoneField(9);
            phone10Entry = AddPhoneField(10);
            phone11Entry = AddPhoneField(11);
            phone12Entry = AddPhoneField(12);
            phone13Entry = AddPhoneField(13);
            phone14Entry = AddPhoneField(14);
            phone15Entry = AddPhoneField(15);
            phone16Entry = AddPhoneField(16);
            phone17Entry = AddPhoneField(17);
            phone18Entry = AddPhoneField(18);
            phone19Entry = AddPhoneField(19);
            phone20Entry = AddPhoneField(20);

            var primaryEmailField = CreateTextField("Email 1", Keyboard.Email, "Model.PrimaryEmail", "primaryEmailDisplay", "primaryEmailEntry");
            primaryEmailField.SetBinding(TextFieldCell.IsEditingAllowedProperty, new Binding("Model.IsEditingPrimaryEmailAllowed", source: this));
            primaryEmailField.SetBinding(TextFieldCell.CustomTapCommandProperty, new Binding("Model.PrimaryEmailTapped", source: this));
            MainLayout.Children.Add(primaryEmailField);

            MainLayout.Children.Add(CreateTextField("Email 2", Keyboard.Email, "Model.SecondaryEmail", "secondaryEmailDisplay", "secondaryEmailEntry"));

            MainLayout.Children.Add(CreateHeader("Address", "addressHeader"));

            MainLayout.Children.Add(CreateTextField("Address", Keyboard.Text, "Model.Address.AddressLine1", "addressLine1Display", "addressLine1Entry"));
            MainLayout.Children.Add(CreateTextField("Address 2", Keyboard.Text, "Model.Address.AddressLine2", "addressLine2Display", "addressLine2Entry"));
            MainLayout.Children.Add(CreateTextField("City", Keyboard.Text, "Model.Address.City", "cityDisplay", "cityEntry"));
            MainLayout.Children.Add(CreateTextField("State", Keyboard.Text, "Model.Address.State", "stateDisplay", "stateEntry"));
            MainLayout.Children.Add(CreateTextField("Postal Code", Keyboard.Text, "Model.Address.PostalCode", "postalCodeDisplay", "postalCodeEntry"));
            MainLayout.Children.Add(CreateTextField("Country", Keyboard.Text, "Model.Address.Country", "countryDisplay", "countryEntry"));

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = MainLayout
            };

            var templatedContentView = new TemplatedContentView();
            templatedContentView.SetValue(ContentView.ContentProperty, scrollView);

            SetValue(ContentPage.ContentProperty, templatedContentView);
        }

        private DefaultOneRowHeaderDisplay CreateHeader(string key, string automationId)
        {
            return new DefaultOneRowHeaderDisplay
            {
                HeaderText = Translate(key, true),
                HeaderTextAutomationId = automationId
            };
        }

        /// <summary>
        /// Returns the cell without adding it, so the caller can add extra bindings first, as the
        /// primary e-mail cell does, and then place it in the layout.
        /// </summary>
        private TextFieldCell CreateTextField(string promptKey, Keyboard keyboard, string textPath, string promptAutomationId, string entryAutomationId, string automationId = null)
        {
            var cell = new TextFieldCell();
            // Only cells given an automation id get one; e-mail and address cells keep the
            // default.
            if (automationId != null)
            {
                cell.AutomationId = automationId;
            }

            cell.PromptLabelAutomationId = promptAutomationId;
            cell.PromptLabelText = Translate(promptKey);
            cell.Keyboard = keyboard;
            cell.TextEntryAutomationId = entryAutomationId;
            cell.SetBinding(TextFieldCell.TextEntryTextProperty, new Binding(textPath, source: this));
            return cell;
        }

        private TextFieldCell AddPhoneField(int number)
        {
            var cell = new TextFieldCell
            {
                Keyboard = Keyboard.Telephone
            };
            // Phone bindings have no source, so they resolve against the cell's BindingContext,
            // which must be set to a phone item exposing PhoneTypeText and PhoneNumber; until then
            // the prompt and number stay empty.
            cell.SetBinding(TextFieldCell.PromptLabelTextProperty, new Binding("PhoneTypeText"));
            cell.SetBinding(TextFieldCell.TextEntryTextProperty, new Binding("PhoneNumber"));
            // For example, number 3 yields phone3Display and phone3Entry.
            cell.PromptLabelAutomationId = $"phone{number}Display";
            cell.TextEntryAutomationId = $"phone{number}Entry";
            // The cell is added to MainLayout here, so MainLayout must exist before any call, and
            // the call order fixes the phone rows' on-screen order.
            MainLayout.Children.Add(cell);
            return cell;
        }

        private object FindStaticResource(string key)
        {
            // Page-level entries take precedence over application entries with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Falls back to the application dictionary; a key found in neither place makes the
            // indexer throw.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// allCaps is passed as true only for section header text.
        /// </summary>
        private static string Translate(string key, bool allCaps = false)
        {
            var extension = new TranslateExtension { Key = key, AllCaps = allCaps };
            // ProvideValue ignores the service provider here, so null is passed and the result is
            // cast straight to string.
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
