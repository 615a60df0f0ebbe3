/*
 * Code-behind for a page bound to the purchase-order add/edit view model. On Android it sets the
 * window soft-input mode to Resize while the page is shown and back to Pan when it disappears.
 * When it appears it subscribes to two MessagingCenter messages that set
 * Model.BlockExecutingAppearingCommand, and PageCleanUp removes those subscriptions.
 */
using System;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPurchaseOrdersPage : BaseAppPage<IAddEditPurchaseOrderPageViewModel>
    {
        public AddEditPurchaseOrdersPage()
        {
            InitializeComponent();
        }


        #region Event Handlers
        protected override void OnDisappearing()
        {
            // The title is cleared before the base handler runs.
            Model.PageTitle = string.Empty;
            base.OnDisappearing();

            if (Device.RuntimePlatform != Device.Android) return;
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Pan);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This early return also skips SubscribeToPageEvents, so on other platforms no
            // messages are subscribed here.
            if (Device.RuntimePlatform != Device.Android) return;
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            // Runs on every appearance; the subscriptions are removed only in PageCleanUp.
            SubscribeToPageEvents();
        }
        #endregion

        #region Private helper methods
        private void SubscribeToPageEvents()
        {
            MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged", (s, e) =>
            {
                // Only the Custom app state sets the flag, and nothing here resets it.
                if (e.AppState == Entities.Enums.AppState.Custom)
                    Model.BlockExecutingAppearingCommand = true;
            });
            MessagingCenter.Instance.Subscribe<MainTabPageViewModel, string>(this, "MainTabPositionChanged", (s, tabName) =>
            {
                // A blank tab name or "ProjectsPage" leaves the flag as it is; any other tab name
                // sets it to true.
                if (tabName.IsBlank() || tabName == "ProjectsPage") return;
                Model.BlockExecutingAppearingCommand = true;
            });
        }

        /// <summary>
        /// Unsubscribes before base cleanup so the handlers stop touching Model afterwards.
        /// </summary>
        protected override void PageCleanUp()
        {
            UnSubscribeToPageEvents();
            base.PageCleanUp();
        }

        private void UnSubscribeToPageEvents()
        {
            MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged");
            MessagingCenter.Instance.Unsubscribe<MainTabPageViewModel, string>(this, "MainTabPositionChanged");
        }
        #endregion
    }
}
