/*
 * Code-behind for a Xamarin.Forms page that adds or edits a change order's extra charge, bound to
 * an ICOAddEditExtraChargePageViewModel. While the page is shown, a "ChargeTypesReady" message
 * from COAddEditExtraChargePageViewModel copies charge types, tax calculations and their
 * selections into two pickers. The page also sets Model.BlockExecutingAppearingCommand when the
 * app is backgrounded or another main tab is chosen. Those two subscriptions stay until
 * PageCleanUp, not OnDisappearing.
 */
using SyreRa.Components.DataEntry;
using System;
using System.Collections.ObjectModel;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class COAddEditExtraChargePage : BaseAppPage<ICOAddEditExtraChargePageViewModel>
    {
        #region Named elements

        // The elements COAddEditExtraChargePage.Layout.cs builds in InitializeComponent.
        private COAddEditExtraChargePage COAddEditExtraChargeContentPage;
        private Label CurrencyLabel;
        private PickerFieldCell taxCalculationsPicker;
        private PickerFieldCell chargeTypePicker;

        #endregion


        public COAddEditExtraChargePage()
        {
            InitializeComponent();

        }


        #region XAMARIN FORMS LIFECYCLE METHODS

        protected override void OnAppearing()
        {
            // This is registered before base.OnAppearing, so it is already in place while the base
            // class's appearing logic runs.
            MessagingCenter.Instance.Subscribe<COAddEditExtraChargePageViewModel>(this, "ChargeTypesReady", (s) =>
            {
                // The update is queued onto the UI thread, whatever thread sent the message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    chargeTypePicker.PickerSource = Model.AvailableChargeTypes;
                    chargeTypePicker.SelectedItem = Model.SelectedChargeType;
                    taxCalculationsPicker.PickerSource = Model.TaxCalculations;
                    taxCalculationsPicker.SelectedItem = Model.SelectedTaxCalculation;
                });
            });

            base.OnAppearing();

            SubscribeToPageEvents();
        }

        protected override void OnDisappearing()
        {
            // Only the ready message is dropped here; the app-state and tab subscriptions are
            // removed in PageCleanUp.
            MessagingCenter.Instance.Unsubscribe<COAddEditExtraChargePageViewModel>(this, "ChargeTypesReady");
            base.OnDisappearing();


        }




        #endregion

        #region EVENT SUBSCRIPTIONS
        private void SubscribeToPageEvents()
        {
            MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged", (s, e) =>
            {
                // Only the Backgrounded state sets the flag, and nothing in this page resets it to
                // false.
                if (e.AppState == AppState.Backgrounded) Model.BlockExecutingAppearingCommand = true;
            });

            MessagingCenter.Instance.Subscribe<MainTabPageViewModel, string>(this, "MainTabPositionChanged", (s, tabName) =>
            {
                // A blank tab name or "ProjectsPage" leaves the flag unchanged, so switching to
                // any other tab name blocks the next appearing command.
                if (tabName.IsBlank() || tabName == "ProjectsPage") return;
                Model.BlockExecutingAppearingCommand = true;
            });
        }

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
