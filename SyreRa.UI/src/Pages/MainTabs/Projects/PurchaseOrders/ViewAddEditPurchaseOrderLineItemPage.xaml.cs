/*
 * Fills a purchase order line item page's unit picker and sets the view model's
 * BlockExecutingAppearingCommand flag in response to MessagingCenter messages. On appearing it
 * subscribes to "UnitTypesReady", then to app-state and tab-change messages. The unit subscription
 * is removed on disappearing, while the other two are removed only in PageCleanUp.
 */
using System;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAddEditPurchaseOrderLineItemPage : BaseAppPage<IViewAddEditPurchaseOrderLineItemPageViewModel>
    {
        public ViewAddEditPurchaseOrderLineItemPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            MessagingCenter.Instance.Subscribe<Entities.PageModels.MainTabs.Projects.PurchaseOrders.ViewAddEditPurchaseOrderLineItemPageViewModel>(this, "UnitTypesReady",
               (s) =>
               {
                   // The picker update is queued onto the UI thread because the view model may
                   // publish the message from a background thread.
                   Device.BeginInvokeOnMainThread(() =>
                   {
                       unitPicker.PickerSource = Model.AvailableUnitTypes;
                       unitPicker.SelectedItem = Model.SelectedUnitType;
                   });
               }
            );

            base.OnAppearing();
            SubscribeToPageEvents();
        }

        protected override void OnDisappearing()
        {
            // Unit-type messages sent while the page is hidden are ignored, and the subscription
            // is added again on the next appearing.
            MessagingCenter.Instance.Unsubscribe<Entities.PageModels.MainTabs.Projects.PurchaseOrders.ViewAddEditPurchaseOrderLineItemPageViewModel>(this, "UnitTypesReady");
            base.OnDisappearing();
        }

        private void SubscribeToPageEvents()
        {
            MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged",
                (s, e) =>
                {
                    // Only a move to the background sets the flag; other states leave it
                    // unchanged.
                    if (e.AppState == AppState.BackgroundApp)
                        Model.BlockExecutingAppearingCommand = true;
                }
            );

            MessagingCenter.Instance.Subscribe<MainTabPageViewModel, string>(this, "MainTabPositionChanged",
                (s, tabName) =>
                {
                    // A tab name of "ProjectsPage" or a blank name leaves the flag as it is, and
                    // any other tab name sets it.
                    if (tabName.IsBlank() || tabName == "ProjectsPage") return;
                    Model.BlockExecutingAppearingCommand = true;
                }
            );
        }

        protected override void PageCleanUp()
        {
            UnSubscribeToPageEvents();
            base.PageCleanUp();
        }

        private void UnSubscribeToPageEvents()
        {
            // MessagingCenter matches an unsubscribe by sender type, argument type and message
            // name, so these must mirror the subscriptions exactly.
            MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this,
               "AppStateChanged");

            MessagingCenter.Instance.Unsubscribe<MainTabPageViewModel, string>(this, "MainTabPositionChanged");
        }
    }
}
