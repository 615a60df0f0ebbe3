/*
 * Shows a contact's phone numbers on a detail page and adds or removes an Edit toolbar item to
 * match the user's permissions. Each time the page appears, it resolves the permissions helper and
 * subscribes to changes in the current contact's phone-number collection and to the "Permissions
 * Have Changed" message. If permissions are already loaded, it applies them at once. Phone rows
 * are filled by finding layouts whose AutomationId is phoneLayout1, phoneLayout2 and so on.
 * OnDisappearing removes both subscriptions, so each appearance pairs with one disappearance.
 */
#region Namespaces

using System;
using System.Linq;
using System.Collections.Specialized;

using Autofac;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MvvmHelpers;

using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews.MainTabs.Contacts;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;

#endregion

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    public partial class ContactDetailsPage : BaseAppPage<IContactDetailsPageViewModel>
    {
        /// <summary>
        /// The phone rows are not refilled on the first appearance; every later appearance refills
        /// them from the current collection.
        /// </summary>
        private bool _isFirstTimeLoading = true;
        private IPermissionsHelper _permissionsHelper;


        public ContactDetailsPage(ParentPageKey key)
        {
            SetPageKey(key);
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resolved again from the container on every appearance.
            _permissionsHelper = CoreInitializer.Container.Resolve<IPermissionsHelper>();
            // OnDisappearing removes this handler; without that, each return to the page would add
            // one more handler and refill the rows once per handler.
            Model.CurrentContact.PhoneNumbers.CollectionChanged += OnCollectionChanged;

            if (!_isFirstTimeLoading)
                InitializePhoneNumbers();
            else
                _isFirstTimeLoading = false;

            MessagingCenter.Subscribe<IPermissionsHelper, UserPermissions>(this, 
                                                                           "Permissions Have Changed", 
                                                                           PermissionsChanged);

            // With no permissions loaded yet, the Edit item waits for the message instead.
            if (_permissionsHelper.Permissions.IsNull())
                return;

            // The sender is passed as null because PermissionsChanged reads only the permissions.
            PermissionsChanged(null, _permissionsHelper.Permissions);
        }

        private void InitializePhoneNumbers()
        {
            // The contact may be null, so the collection is read with a null-conditional.
            var phoneNumbers = Model.CurrentContact?.PhoneNumbers;

            if (phoneNumbers.IsEmpty())
                SetupForEmptyNumberList();
            else
                SetupForPopulatedNumberList();
        }

        private void SetupForPopulatedNumberList()
        {
            var phoneNumbers = Model.CurrentContact.PhoneNumbers;

            // Entry i goes to the layout named phoneLayout{i + 1}; for example, i = 0 fills
            // phoneLayout1, and entries without a matching layout are skipped.
            for (int i = 0; i < phoneNumbers.Count; i++)
            {
                var visualObjectHolder = ContactLayout.Children.FirstOrDefault(c => c.AutomationId == $"phoneLayout{i + 1}") as StackLayout;
                var phoneDisplay = visualObjectHolder?.Children.FirstOrDefault(c => c is ContactInformationRow) as ContactInformationRow;
                var boxDisplay = visualObjectHolder?.Children.FirstOrDefault(c => c is BoxView) as BoxView;

                if (visualObjectHolder.IsNull() ||
                    phoneDisplay.IsNull() ||
                    boxDisplay.IsNull())
                    continue;

                var phoneNumberInformation = phoneNumbers[i];

                // A null entry or a blank number hides the whole row, including its separator box.
                if (phoneNumberInformation.IsNull() || phoneNumberInformation.PhoneNumber.IsBlank())
                {
                    visualObjectHolder.IsVisible = false;
                    phoneDisplay.IsVisible = false;
                    boxDisplay.IsVisible = false;
                    continue;
                }

                visualObjectHolder.IsVisible = true;
                phoneDisplay.IsVisible = true;
                boxDisplay.IsVisible = true;

                phoneDisplay.HeaderText = phoneNumberInformation.PhoneTypeText;
                phoneDisplay.DetailText = phoneNumberInformation.PhoneNumber;
                // Tap and long press both receive the raw number as their parameter.
                phoneDisplay.TapCommandParameter = phoneNumberInformation.PhoneNumber;
                phoneDisplay.LongPressCommandParameter = phoneNumberInformation.PhoneNumber;
            }

            // Rows past the current count are hidden so numbers removed since the last fill do not linger.
            for (int i = phoneNumbers.Count; ContactLayout.Children.FirstOrDefault(c => c.AutomationId == $"phoneLayout{i + 1}") is StackLayout extraLayout; i++)
                extraLayout.IsVisible = false;
        }

        private void SetupForEmptyNumberList()
        {
            // Only the first two rows are reset here with work and mobile headers; any further
            // rows keep the visibility they had before.
            box1Display.IsVisible       = true;
            phone1Layout.IsVisible      = true;
            phone1Display.IsVisible     = true;
            phone1Display.HeaderText    = TranslateExtension.GetValue("WorkPhone", false, false);
            phone1Display.DetailText    = string.Empty;
            phone1Display.TapCommandParameter = string.Empty;
            phone1Display.LongPressCommandParameter = string.Empty;

            box2Display.IsVisible       = true;
            phone2Layout.IsVisible      = true;
            phone2Display.IsVisible     = true;
            phone2Display.HeaderText    = TranslateExtension.GetValue("MobilePhone", false, false);
            phone2Display.DetailText    = string.Empty;
            phone2Display.TapCommandParameter = string.Empty;
            phone2Display.LongPressCommandParameter = string.Empty;
        }

        /// <summary>
        /// Any change, whether add, remove, replace or reset, refills every row instead of applying
        /// just the change in the event arguments.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => InitializePhoneNumbers();

        protected override void OnDisappearing()
        {
            // This unsubscribe matches the Subscribe in OnAppearing, so a hidden page no longer
            // reacts to permission messages.
            MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
            // The model or contact may be absent by now, so the handler is detached only when the
            // collection can be reached.
            if (Model?.CurrentContact?.PhoneNumbers != null)
                Model.CurrentContact.PhoneNumbers.CollectionChanged -= OnCollectionChanged;

            base.OnDisappearing();
        }

        private void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            // The AutomationId check stops a second Edit item from being added when this runs both
            // directly from OnAppearing and again from the message.
            if (permissions.CanEditContacts && ToolbarItems.All(t => t.AutomationId != "editToolbarItem"))
            {
                // Toolbar changes are posted to the main thread, whichever thread raised the
                // message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Index 0 places Edit ahead of any existing toolbar items.
                    ToolbarItems.Insert(0, new ToolbarItem
                    {
                        AutomationId    = "editToolbarItem",
                        Command         = Model.NavigateToEdit,
                        Text            = TranslateExtension.GetValue("Edit", false, false),
                        Priority        = 1,
                        Order           = ToolbarItemOrder.Primary
                    });

                    // Asks the page to re-measure after the toolbar gains an item.
                    InvalidateMeasure();
                });
            }
            else if (!permissions.CanEditContacts && ToolbarItems.Any(t => t.AutomationId == "editToolbarItem"))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Looks the item up by the same AutomationId used when it was inserted.
                    var toolbarItem = ToolbarItems.First(t => t.AutomationId == "editToolbarItem");

                    ToolbarItems.Remove(toolbarItem);
                });
            }
        }
    }
}
