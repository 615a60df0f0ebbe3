/*
 * Hosts a dashboard web view whose URL is the landing base URI followed by a URL-encoded relative
 * path and query. The URL is built in the constructor and again on each refresh. Load refreshes
 * only when NeedsToRefresh allows it for the configured interval; each refresh re-reads the token,
 * rebuilds the URL and stamps LastRefreshTime. Retry clears the token, reloads with a 1-second
 * window, and restores the token itself if the reload was throttled. HandleNavigation accepts web
 * view messages but completes without acting on them. ClearModelData empties the token and the
 * URL.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.CeoDashboard;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.CeoDashboard
{
    public class CeoDashboardPageViewModel : NavigatingViewModel, ICeoDashboardPageViewModel
    {
        private string _validationToken;
        private string _ceoDashboardUrl;

        public CeoDashboardPageViewModel(IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            Load = BaseCommand.FromTask(async()=> await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async() => await RetryLoadDataAsync());
            HandleNavigation = BaseCommand.FromTask(async(objectFromJavascript) =>await HandleNavigationAsync(objectFromJavascript));

            // Built here so the bound URL has a value before the first Load runs.
            CeoDashboardUrl = GetCeoDashboardUrl();
        }

        public string ValidationToken
        {
            get => _validationToken;
            set 
            {
                _validationToken = value;
                OnPropertyChanged(nameof(ValidationToken)); 
            }
        }

        public string CeoDashboardUrl
        {
            get => _ceoDashboardUrl;
            set
            {
                _ceoDashboardUrl = value;
                OnPropertyChanged(nameof(CeoDashboardUrl));
            }
        }

        public ICommand HandleNavigation { get; }

        protected override Task ClearModelData() => ResetUIAsync();

        private async Task LoadDataAsync(int secondsToRefresh)
        {
            await LoadDataInternalAsync(secondsToRefresh);
        }

        private async Task RetryLoadDataAsync()
        {
            // The token is cleared before reloading. If the last refresh was under one second ago,
            // the reload returns early and the token is set again here.
            var lastRefreshTime = LastRefreshTime;
            ValidationToken = null;
            await LoadDataInternalAsync(1);
            // DateTime equality compares values, so an unchanged timestamp shows that
            // LoadDataInternalAsync returned at its throttle check.
            if (LastRefreshTime == lastRefreshTime)
            {
                ValidationToken = UserData.ValidationToken;
                await SetPageErrorState();
            }
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh))) return;

            // WebView stops working when it's no longer visible, causing token to be invalid
            // Always update token to avoid these issues
            ValidationToken = UserData.ValidationToken;

            CeoDashboardUrl = GetCeoDashboardUrl();

            // Stamped before the token check, so even a blank-token load counts as a refresh; a
            // later Load inside the interval returns early, and only Retry's 1-second window
            // reloads sooner.
            LastRefreshTime = DateTime.UtcNow;
            await SetPageErrorState();

            await Task.CompletedTask;
        }

        /// <summary>
        /// A blank token shows the error message; ShowErrorScreen is set here only on success.
        /// </summary>
        private async Task SetPageErrorState()
        {
            if (ValidationToken.IsBlank())
            {
                ShowErrorMessage("Please check your connection or try again later.");
            }
            else
            {
                ShowErrorScreen = false;
            }

            await Task.CompletedTask;
        }

        private async Task HandleNavigationAsync(object objectFromJavascript)
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Clears both bound values, so the web view has no URL or token until the next refresh.
        /// </summary>
        private async Task ResetUIAsync()
        {
            ValidationToken = null;
            CeoDashboardUrl = string.Empty;
            await Task.CompletedTask;
        }

        private string GetCeoDashboardUrl()
        {
            // WebUtility.UrlEncode turns "co/dashboard?appType=mobile" into
            // "co%2Fdashboard%3FappType%3Dmobile", so the path and query reach the base as one
            // encoded segment.
            string url = $"{ClientConstants.SyreRaWebViewLandingBaseUri.AbsoluteUri}{WebUtility.UrlEncode($"co/dashboard?appType=mobile")}";
            return url;
        }
    }
}
