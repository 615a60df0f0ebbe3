/*
 * Reloads the tasks view model when the app resumes, but only while this page is showing. It
 * subscribes to "AppStateChanged" messages from MainTabPage when it appears and unsubscribes when
 * it disappears.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Enums;
using System;
using SyreRa.UI.Entities.Interfaces;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksPage : BaseAppPage<ITasksPageViewModel>
    {
        public TasksPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeToPageEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscribe in OnAppearing so a hidden page stops receiving resume
            // messages.
            MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged");
        }

        private void SubscribeToPageEvents()
        {
            MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged", (s, e) =>
            {
                // Only a resume triggers a reload; other app states are ignored.
                if (e.AppState.Equals(AppState.Resume))
                {
                    // The load runs only when its command reports it can execute.
                    if (Model.Load.CanExecute(null))
                    {
                        Model.Load.Execute(null);
                    }
                }
            });
        }
    }
}
