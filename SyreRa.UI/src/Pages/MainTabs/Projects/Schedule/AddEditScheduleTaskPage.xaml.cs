/*
 * Hosts the add/edit schedule task view model and closes itself once the user's permissions no
 * longer allow editing schedules or marking schedule tasks complete. On appearing it resolves the
 * permissions helper, subscribes to "Permissions Have Changed" messages and checks the current
 * permissions once. On disappearing it unsubscribes.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule;
using Xamarin.Forms;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Navigation;
using Autofac;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule
{
    public partial class AddEditScheduleTaskPage : BaseAppPage<IAddEditScheduleTaskPageViewModel>
    {
        #region Private Fields
        private IPermissionsHelper _permissionsHelper;
        #endregion


        #region Constructor(s)
        public AddEditScheduleTaskPage()
        {
            InitializeComponent();
        }

        public AddEditScheduleTaskPage(ParentPageKey key)
        {
            SetPageKey(key);
            InitializeComponent();
        }
        #endregion


        #region Protected Overrides
        protected override void OnAppearing()
        {
            this._permissionsHelper = CoreInitializer.Container.Resolve<IPermissionsHelper>();

            MessagingCenter.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);

            // With no permissions loaded yet, this returns early, skipping both the immediate
            // check and base.OnAppearing, while the subscription stays active for later changes.
            if (this._permissionsHelper.Permissions.IsNull()) return;

            this.PermissionsChanged(null, this._permissionsHelper.Permissions);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // We want to clear this so that we don't have a flicker on return, this is the parent so it's freezing on removal
            // for this reason
            Model.DoneToolBarItemText = string.Empty;

            // Pairs with the subscription in OnAppearing, so the page stops reacting to permission
            // changes while hidden.
            MessagingCenter.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");

            base.OnDisappearing();
        }

        private void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
        {
            // Either right alone keeps the page open; only when both are false is it popped.
            if (permissions.CanEditSchedules || permissions.CanMarkScheduleTasksComplete) return;

            // The pop runs on the main thread since messages may arrive from elsewhere.
            Device.BeginInvokeOnMainThread(() =>
            {
                CoreInitializer.Container.Resolve<INavigationHelper>().PopAsync(Model.Navigation, false);
            });
        }
        #endregion
    }
}
