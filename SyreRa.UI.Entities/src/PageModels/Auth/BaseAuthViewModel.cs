/*
 * Shared sign-in steps for the authentication view models: refreshing the signed-in user's
 * permissions, features and profile, choosing the app's main page from the user type and the
 * available projects, and signing out. Subclasses call UpdateUserData first and then
 * SetApplicationMainPage, passing in their own services, because this base keeps none of them. A
 * client user with no matching projects is signed out and sent back to sign-in instead of reaching
 * the main tabs. Sign-out uses a private flag so that a second call made while one is running ends
 * at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.UI.Entities.Interfaces.Auth;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Xamarin.Forms;
using ClientConstants = SyreRa.Core.Entities.Constants.ClientConstants;

namespace SyreRa.UI.Entities.PageModels.Auth
{
    public abstract class BaseAuthViewModel : NavigatingViewModel
    {
        /// <summary>
        /// Set while a sign-out is running so repeated calls end early; it is cleared again on both
        /// success and failure.
        /// </summary>
        private bool _isSignOutAlreadyCalled;

        protected BaseAuthViewModel(IAnalyticsService analyticsService,
              IMessageDialogService dialogService,
              IUserDataHelper userDataHelper,
              INavigationHelper navigationHelper)
          : base(analyticsService, dialogService, userDataHelper, navigationHelper) { }

        /// <summary>
        /// Each refresh is awaited in turn: permissions, then feature data for the user's
        /// contractor, then general user info.
        /// </summary>
        protected async Task UpdateUserData(IAuthService authService, IFeatureHelper featureHelper, IPermissionsHelper permissionsHelper, UserData user)
        {
            await permissionsHelper.UpdatePermissions();
            await featureHelper.LoadFeatureData(user.ContractorId);
            await authService.UpdateUserInfo();

            // A ContractorId of -1 ends here, so no contractor-specific info is requested,
            // although feature data above was still loaded with -1.
            if (user.ContractorId == -1)
            { 
                return;
            }

            await authService.UpdateContractorUserInfo();
        }

        protected async Task SetApplicationMainPage(IAuthService authService, IPersistedDataWrapper persistedDataWrapper, IProjectServiceRepository projectService, bool isFromSigninPage = false)
        {
            // Any user type other than Client or ClientViewer goes straight to the main tabs with
            // no project check.
            if (UserData.CurrentUserType != UserType.Client && UserData.CurrentUserType != UserType.ClientViewer)
            {
                NavigationHelper.SetMainPage<IMainTabPageViewModel>(Application.Current, true, true, false, true);

                return;
            }

            // Filters come from persisted storage; when none are stored, the default is All,
            // Active and FilterPending.
            var statusFilters = persistedDataWrapper.GetObject("ProjectStatusFilters",
                new List<ProjectStatus> { ProjectStatus.All, ProjectStatus.Active, ProjectStatus.FilterPending });
            var projects = await projectService.GetProjectsWithContractor(statusFilters, true, true);

            // A null or empty project list leaves a client with nothing to open, so the user is
            // told and signed out.
            if (projects == null || !projects.Any())
            {
                await DisplayMessage(GetTranslation("Error_Title_Oops"), GetTranslation("LoginErrorClientNoActiveProjects"));

                await authService.SignOut(false);

                // When called from the sign-in page the user stays there rather than getting a new
                // sign-in page as root.
                if (isFromSigninPage)
                {
                    return;
                }

                // The two branches differ only in the arguments passed to SetMainPage, picked by
                // whether the environment selector is visible.
                if (ClientConstants.IsEnvironmentSelectorVisible)
                {
                    NavigationHelper.SetMainPage<ISignInPageViewModel>(Xamarin.Forms.Application.Current, true);
                }
                else
                {
                    NavigationHelper.SetMainPage<ISignInPageViewModel>(Xamarin.Forms.Application.Current, false, null, true);
                }
            }
            else
            {
                NavigationHelper.SetMainPage<IMainTabPageViewModel>(Application.Current, true, true, false, true);
            }
        }


        protected async Task SignOutAsync(IAuthService authService)
        {
            //If Sign Out is already triggered, just end this call
            if (_isSignOutAlreadyCalled)
            {
                return;
            }

            //Block UI
            IsBusy = true;
            LoadCompleted = false;
            // Set before the awaited sign-out so that a second call arriving during the await
            // returns at the guard above.
            _isSignOutAlreadyCalled = true;

            //Sign user out
            if (!await authService.SignOut(true))
            {
                // On failure the guard and busy flags are reset so the user can try signing out
                // again.
                await DisplayMessage(GetTranslation("Default_Error_Title"), GetTranslation("Default_Error_Body"));
                _isSignOutAlreadyCalled = false;
                IsBusy = false;
                LoadCompleted = true;
                return;
            }

            LogEvent("Logout");

            LogEvent("NavigateToLogin");
            NavigationHelper.SetMainPage<ISignInPageViewModel>(Xamarin.Forms.Application.Current, ClientConstants.IsEnvironmentSelectorVisible, null, true);

            // Navigation data is cleared only after the sign-in page has become the main page.
            await NavigationHelper.ClearData();

            _isSignOutAlreadyCalled = false;

            //Unblock UI
            IsBusy = false;
            LoadCompleted = true;
        }
    }
}
