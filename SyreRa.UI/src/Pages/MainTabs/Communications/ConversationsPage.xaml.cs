/*
 * Keeps this page's toolbar in step with its view model: while the page is showing, a
 * ConversationsPageViewModel message rebuilds the toolbar items, and on leaving the page any
 * non-empty search is cancelled and the subscription is removed. Subscribing in OnAppearing and
 * unsubscribing in OnDisappearing limits handling to when the page is on screen.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationsPage : BaseAppPage<IConversationsPageViewModel>
    {
        public ConversationsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            MessagingCenter.Instance.Subscribe<ConversationsPageViewModel>(this, "UpdateConversationPageToolbarItems", s => {
                UpdateToolbarItems();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Any text other than the empty string, null included, triggers the cancel, so the
            // search does not carry over to the next visit.
            if (Model.SearchBarText != string.Empty)
            {
                Model.CancelSearch.CanExecute(null);
                Model.CancelSearch.Execute(null);
            }
            MessagingCenter.Instance.Unsubscribe<ConversationsPageViewModel>(this, "UpdateConversationPageToolbarItems");
        }

        private void UpdateToolbarItems()
        {
            List<ToolbarItem> toolBarItemsToAdd = new List<ToolbarItem>();
            // ToolbarItems belongs to the UI, so clearing and refilling it are marshalled onto the
            // main thread.
            Device.BeginInvokeOnMainThread(() => {
                // Clearing first means repeated messages rebuild the toolbar instead of adding
                // duplicate buttons.
                ToolbarItems.Clear();
                toolBarItemsToAdd.Add(new ToolbarItem { Priority = 1, Order = ToolbarItemOrder.Primary, IconImageSource = "Compose.png", AutomationId= "composeNewMessageToolbarItem", Command = Model.NavigateToComposeNewMessage });
                // The notification button appears only when the view model's flag is set; the
                // compose button is added on every rebuild.
                if (Model.IsNotificationToolbarItemVisible)
                    toolBarItemsToAdd.Add(new ToolbarItem { Priority = 0, Order = ToolbarItemOrder.Primary, IconImageSource = "NotificationsOn.png", Command = Model.NavigateToNotificationSettings, AutomationId = "notificationsSettingsToolbarItem" });

                ToolbarItems.AddRange(toolBarItemsToAdd);
            });
        }
    }
}
