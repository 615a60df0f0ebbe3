/*
 * Backs the media uploader page and ties its view model to app-wide messages. Each time the page
 * appears, it subscribes to two MessagingCenter messages: app state changes and main tab switches.
 * These set the model's BlockExecutingAppearingCommand flag or enable DoneButton. PageCleanUp
 * removes both subscriptions, which are keyed by this page as subscriber. Disappearing clears the
 * model's title and media button text.
 */
using System;
using Autofac;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Enums;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaUploaderPage : BaseAppPage<IMediaUploaderPageViewModel>
    {
        #region Named elements

        // The elements MediaUploaderPage.Layout.cs builds in InitializeComponent.
        private MediaUploaderPage MediaUploaderContentPage;
        private Button DoneButton;
        private StackLayout labelsSection;

        #endregion

        public MediaUploaderPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            Model.PageTitle     = string.Empty;
            Model.MediaButtonText = string.Empty;
            base.OnDisappearing();
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing();

            SubscribeToPageEvents();
        }

        private void SubscribeToPageEvents()
        {
            MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged", (s,e) =>
            {
                // Only the StartEditing and DataSaved states are acted on; any other state leaves
                // both the flag and DoneButton untouched.
                if (e.AppState == AppState.StartEditing)
                    Model.BlockExecutingAppearingCommand = true;

                if (e.AppState == AppState.DataSaved)
                    DoneButton.IsEnabled = true;
            });

            MessagingCenter.Instance.Subscribe<MainTabPageViewModel, string> (this, "MainTabPositionChanged", (s, tabName) =>
            {
                // A blank tab name or ProjectsPage leaves the flag as it is; any other tab name
                // sets it, for example a switch away from ProjectsPage.
                if (tabName.IsBlank() || tabName == "ProjectsPage")
                    return;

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
            // The message names and sender types must match those in SubscribeToPageEvents
            // exactly, or the handlers stay registered.
            MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged");
            MessagingCenter.Instance.Unsubscribe<MainTabPageViewModel, string> (this, "MainTabPositionChanged");
        }
    }
}
