/*
 * Shows project info in a web view. It builds a URL that wraps the encoded mobile project page
 * address inside the contractor client web view base, and takes the validation token from
 * UserData. Load fills the token only when it is blank, Retry always rereads it, and both show an
 * error message when no token is available. Navigating back and ClearModelData clear the token, so
 * the next Load reads it again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.Core.Entities.Interfaces.Platform;
using System.Globalization;
using System.Net;
namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects
{
    public class ProjectInfoPageViewModel :
        NavigatingViewModel,
        IProjectInfoPageViewModel,
        INavigatingViewModel
    {
        private string _authenticationToken;

        public int ProjectId { get; set; }
        public ProjectInfoPageViewModel(IAnalyticsService analyticsService,
            IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            Load = BaseCommand.FromAction((object g) => LoadDataInternal());
            Retry = BaseCommand.FromAction((object g) => RetryLoadDataInternal());
        }

        public override object TransferredData
        {
            set
            {
                // Non-int data leaves ProjectId unchanged.
                if (value is int projectId)
                    ProjectId = projectId;
            }
        }

        public string ProjectInfoPageUrl
        {
            get
            {
                // For ProjectId 42 the inner address is the base URI plus
                // "mobile/shared/ProjectInfo.aspx?projectoid=42". That whole address is
                // URL-encoded, turning characters such as "/", "?" and "=" into %2F, %3F and %3D,
                // and then appended to the web view base as one piece.
                var relativeProjectInfoPageUri = string.Format(CultureInfo.InvariantCulture, "shared/ProjectInfo.aspx?projectoid={0}", ProjectId);
                var webViewUrl = ClientConstants.SyreRaContractorClientWebViewBaseUri
                    .AbsoluteUri + WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + relativeProjectInfoPageUri);
                return webViewUrl;
            }
        }
        /// <summary>
        /// Each read of this property builds a new command.
        /// </summary>
        public ICommand NavigateBack => BaseCommand.FromTask(async () => await NavigateBackAsync());

        public string ValidationToken
        {
            get => _authenticationToken;
            set
            {
                _authenticationToken = value;
                OnPropertyChanged(nameof(ValidationToken));
            }
        }

        protected override Task ClearModelData()
        {
            ProjectId = -9999;
            ValidationToken = null;
            return Task.CompletedTask;
        }

        private void LoadDataInternal()
        {
            // A token that is already set means the page is loaded; the method returns without
            // touching LoadCompleted or the error state.
            if (!ValidationToken.IsBlank()) return;
            ValidationToken = UserData.ValidationToken;
            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else ShowErrorScreen = false;
            LoadCompleted = true;
        }

        private async Task NavigateBackAsync()
        {
            await NavigationHelper.PopAsync<IProjectInfoPageViewModel>(Navigation);
            // Cleared after the pop so a later Load reads the token fresh.
            ValidationToken = null;
        }

        private void RetryLoadDataInternal()
        {
            // Unlike Load, this always rereads the token, even when one is already set.
            ValidationToken = UserData.ValidationToken;
            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }

        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }
    }
}
