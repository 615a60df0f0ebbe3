/*
 * View model for the retry sign-in page: loading only clears the busy state, and the Retry command
 * repeats the startup checks the splash screen runs, then refreshes user data and chooses the main
 * page through the base class. Unlike the splash screen, it does not migrate storage or apply an
 * environment setting, and it passes true to IsUserValidatedAsync. A failure is only logged, so
 * the user stays on this page and can retry, and the busy flags are restored in a finally block
 * whatever the outcome.
 */
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.Auth
{
    public class RetrySignInPageViewModel : BaseAuthViewModel, IRetrySignInPageViewModel, INavigatingViewModel
    {
        private readonly IAuthService _authService;
        private readonly IFeatureHelper _featureHelper;
        private readonly IPermissionsHelper _permissionsHelper;
        private readonly IUserDataHelper _userDataHelper;
        private readonly IVersionHelper _versionHelper;
        private readonly IProjectServiceRepository _projectService;
        private readonly IPersistedDataWrapper _persistedDataWrapper;

        public RetrySignInPageViewModel(IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            IVersionHelper versionHelper,
            IAuthService authService,
            IFeatureHelper featureHelper,
            IPermissionsHelper permissionsHelper,
            INavigationHelper navigationHelper,
            IProjectServiceRepository projectService,
            IPersistedDataWrapper persistedDataWrapper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _authService = authService;
            _featureHelper = featureHelper;
            _permissionsHelper = permissionsHelper;
            _userDataHelper = userDataHelper;
            _versionHelper = versionHelper;
            _projectService = projectService;
            _persistedDataWrapper = persistedDataWrapper;
            // Load and Retry are the two commands the page binds to, and Retry does the work.
            Load = BaseCommand.FromTask(async _ => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async _ => await RetrySignInAsync());
        }

        /// <summary>
        /// Nothing is held between navigations, so there is nothing to clear.
        /// </summary>
        protected override Task ClearModelData()
        {
            return Task.CompletedTask;
        }

        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }

        private async Task LoadDataAsync()
        {
            // The page needs no data, so loading just marks itself complete and idle.
            LoadCompleted = true;
            IsBusy = false;

            await Task.CompletedTask;
        }

        private async Task RetrySignInAsync()
        {
            try
            {
                // Busy shows for the whole retry and is undone in the finally block, including
                // after the early returns.
                IsBusy = true;
                LoadCompleted = false;

                if (await PerformInitialCheckForOfflineUsageAsync(false))
                {
                    if (await IsUserValidatedAsync(true))
                    {
                        // A breaking newer version leads to the forced update page instead of the
                        // main page.
                        if (await _versionHelper.IsLatestVersionBreaking())
                        {
                            NavigationHelper.SetMainPage<IForceAppUpdatePageViewModel>(Application.Current, false, null, true);
                            return;
                        }

                        //Update user data
                        var authData = _userDataHelper.GetUserData();
                        await UpdateUserData(_authService, _featureHelper, _permissionsHelper, authData);
                        await SetApplicationMainPage(_authService, _persistedDataWrapper, _projectService);
                    }
                }
                return;
            }
            catch (Exception e)
            {
                // Errors are only logged and no navigation happens, so the user remains here and
                // can press Retry again.
                LogException(e);
            }
            finally
            {
                LoadCompleted = true;
                IsBusy = false;
            }
        }
    }
}
