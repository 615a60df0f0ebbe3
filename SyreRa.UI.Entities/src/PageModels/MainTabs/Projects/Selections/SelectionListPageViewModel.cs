using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections
{
    /// <summary>
    /// Shows the project's selections, or one selection, in a web view signed in with the user's
    /// validation token.
    /// </summary>
    public class SelectionListPageViewModel : NavigatingViewModel, ISelectionListPageViewModel
    {
        #region Fields

        private string _validationToken;
        private SelectionsWebViewPageDataTransfer _dataTransfer;

        #endregion

        #region Constructors

        public SelectionListPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            Load = BaseCommand.FromAction(_ => LoadDataInternal());
            RetryLoadData = BaseCommand.FromAction(_ => RetryLoadDataInternal());
            HandleNavigation = BaseCommand.FromTask(async dataFromWebView => await HandleNavigationAsync(dataFromWebView));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only a SelectionsWebViewPageDataTransfer is taken; other values are ignored.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (value is SelectionsWebViewPageDataTransfer dataTransfer)
                    _dataTransfer = dataTransfer;
            }
        }

        /// <summary>
        /// The selection's detail page when the transfer asks for it, otherwise the project's
        /// selection categories; the mobile page address is encoded into the web view base address.
        /// </summary>
        public string SelectionListPageUrl
        {
            get
            {
                if (_dataTransfer == null)
                    return null;

                var pathAndQueries = _dataTransfer.IsLoadingForSelectionDetail
                    ? string.Format(CultureInfo.InvariantCulture, SyreRaUrlConstants.ContractorUrlConstants.ContractorSelectionDetail, _dataTransfer.ProjectId, _dataTransfer.SelectionId)
                    : string.Format(CultureInfo.InvariantCulture, SyreRaUrlConstants.ContractorUrlConstants.ContractorSelectionCategories, _dataTransfer.ProjectId);

                return ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                       WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + pathAndQueries);
            }
        }

        /// <inheritdoc />
        public ICommand HandleNavigation { get; }

        /// <inheritdoc />
        public ICommand RetryLoadData { get; set; }

        /// <inheritdoc />
        public string ValidationToken
        {
            get => _validationToken;
            private set
            {
                _validationToken = value;
                OnPropertyChanged(nameof(ValidationToken));
            }
        }

        #endregion

        #region Overridden Methods

        protected override Task ClearModelData()
        {
            _dataTransfer = null;
            ValidationToken = null;
            return Task.CompletedTask;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A token already held means the page is loaded, so appearing again keeps it.
        /// </summary>
        private void LoadDataInternal()
        {
            if (!ValidationToken.IsBlank())
                return;

            RetryLoadDataInternal();
        }

        /// <summary>
        /// Always reads the token again and names the new address to the web view.
        /// </summary>
        private void RetryLoadDataInternal()
        {
            ValidationToken = UserData?.ValidationToken;
            OnPropertyChanged(nameof(SelectionListPageUrl));

            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }

        /// <summary>
        /// A showNativePhotosPage event with a Url opens the photo; any other message, or one that
        /// cannot be read, closes the page.
        /// </summary>
        private async Task HandleNavigationAsync(object dataFromWebView)
        {
            string eventValue = null;
            string url = null;

            try
            {
                var message = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataFromWebView?.ToString() ?? string.Empty);
                message?.TryGetValue("Event", out eventValue);
                message?.TryGetValue("Url", out url);
            }
            catch (JsonException) { }

            if (eventValue == "showNativePhotosPage" && url != null)
            {
                await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, url, false);
                return;
            }

            await NavigationHelper.PopAsync<ISelectionListPageViewModel>(Navigation);
            ValidationToken = null;
        }

        #endregion
    }
}
