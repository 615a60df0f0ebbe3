/*
 * Shows the contacts tab and keeps its "add" toolbar button in step with the user's
 * contact-editing permission. While the page is visible, it listens for permission-change messages
 * and also applies any permissions the helper already holds. PermissionsChanged then adds or
 * removes the button on the UI thread. Image loading is paused while the list scrolls.
 */
using System.Linq;

using Autofac;

using SyreRa.Components.EventArguments;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;

using FFImageLoading;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsPage : BaseAppPage<IContactsPageViewModel>
    {
        IPermissionsHelper _permissionsHelper;

        public ContactsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing on each appearance and unsubscribing in OnDisappearing leaves at most
            // one subscription while the page is shown; the sender type and message text must
            // match the publisher's exactly.
            MessagingCenter.Instance.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);
            _permissionsHelper = Core.Initializers.CoreInitializer.Container.Resolve<IPermissionsHelper>();

            // Applies permissions already known to the helper, since a change message may have
            // been sent before this subscription; the sender argument is unused, so null is
            // passed.
            if (_permissionsHelper.Permissions.IsNotNull())
            {
                PermissionsChanged(null, _permissionsHelper.Permissions);
            }
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
            base.OnDisappearing();
        }

        void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            // The Any checks make repeated messages harmless: the button is never removed twice or
            // added as a duplicate.
            if (!permissions.CanEditContacts && ToolbarItems.Any(t => t.AutomationId == "addToolbarItem"))
            {
                // Toolbar changes are queued to the UI thread whichever thread published the
                // message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var toolbarContext = ToolbarItems.First(t => t.AutomationId == "addToolbarItem");
                    ToolbarItems.Remove(toolbarContext);

                    InvalidateMeasure();
                });
            }
            else if (permissions.CanEditContacts && !ToolbarItems.Any(t => t.AutomationId == "addToolbarItem"))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Index 0 puts the add button first; it runs the view model's AddContact
                    // command.
                    ToolbarItems.Insert(0, new ToolbarItem
                    {
                        AutomationId = "addToolbarItem",
                        Command = Model.AddContact,
                        IconImageSource = "Add.png",
                        Priority = 1,
                        Order = ToolbarItemOrder.Primary
                    });

                    InvalidateMeasure();
                });
            }
        }

        void OnListViewScrolled(object sender, ScrollEventArgs e)
        {
            // Image loading pauses while the list scrolls and resumes once scrolling stops.
            ImageService.Instance.SetPauseWork(e.IsScrolling, false);
        }
    }
}
