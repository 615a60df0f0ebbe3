/*
 * Backs a page that shows a project's files in a web view. The project id arrives through
 * TransferredData, FilesListPageUrl folds it into a page address, and the load commands take a
 * validation token from the user data. Load only fetches the token when none is held, while Retry
 * always fetches it again. Navigating back pops the page and clears the token, so the next load
 * fetches a fresh one.
 */
using System;
using System.Globalization;
using System.Net;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Files;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Files
{
    public class FilesListPageViewModel : NavigatingViewModel, IFilesListPageViewModel
    {
        private string _authenticationToken;

        public FilesListPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService,
            userDataHelper, navigationHelper)
        {
            // Both commands run synchronously through FromAction and ignore the command parameter.
            Load = BaseCommand.FromAction(g => LoadDataInternal());
            RetryLoadData = BaseCommand.FromAction(g => RetryLoadDataInternal());
        }

        public override object TransferredData
        {
            set
            {
                // Anything that is not a boxed int is ignored, and ProjectId keeps its current
                // value.
                if (!(value is int projectId)) return;

                ProjectId = projectId;
            }
        }
        #region Public Properties

        public string FilesListPageUrl
        {
            get
            {
                // For ProjectId 42 this gives shared/files.aspx?projectoid=42. That path is
                // appended to the base URI plus mobile/, the whole address is URL-encoded, and the
                // result is appended to the web view base URI, so the inner address travels as one
                // encoded segment.
                var url = string.Format(CultureInfo.InvariantCulture, "shared/files.aspx?projectoid={0}", ProjectId);

                var syreRaFilesListPageUrl =
                    ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri + WebUtility.UrlEncode
                    (ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + url);

                return syreRaFilesListPageUrl;
            }
        }

        public ICommand NavigateBack => BaseCommand.FromTask(async () => await NavigateBackAsync());

        public int ProjectId { get; set; }

        public ICommand RetryLoadData { get; set; }

        public string ValidationToken
        {
            get => _authenticationToken;
            set
            {
                _authenticationToken = value;
                // Raises the change notification on every set, even when the value is the same.
                OnPropertyChanged(nameof(ValidationToken));
            }
        }

        #endregion

        #region Protected Methods

        #region FOR UNIT TESTING ONLY

        protected override System.Threading.Tasks.Task ClearModelData()
        {
            // Resets the id and clears the token, so a later Load fetches the token again.
            ProjectId = -9999;
            ValidationToken = null;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        #endregion
        #endregion

        private void LoadDataInternal()
        {
            // A token already held counts as loaded, and returning here leaves LoadCompleted and
            // the error state untouched.
            if (!ValidationToken.IsBlank())
                return;

            ValidationToken = UserData.ValidationToken;

            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }

        private async System.Threading.Tasks.Task NavigateBackAsync()
        {
            await NavigationHelper.PopAsync<IFilesListPageViewModel>(Navigation);
            // Cleared only after the pop completes, so the page starts without a token next time.
            ValidationToken = null;
        }

        private void RetryLoadDataInternal()
        {
            // Unlike Load, this always replaces the token, even when one is already held.
            ValidationToken = UserData.ValidationToken;

            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }
    }
}
