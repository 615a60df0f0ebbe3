/*
 * Hosts a web page showing a project's photo files. The project id arrives through
 * TransferredData, PhotosListPageUrl turns it into the web-view address, and ValidationToken
 * exposes the user's token to the page. Load takes the token from the user data only when none is
 * held, and RetryLoadData always takes it again. Messages posted by the web view either open a
 * photo modally or pop this page and discard the token.
 */
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.Resx;
using Newtonsoft.Json;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Photos
{
    public class PhotosListPageViewModel : NavigatingViewModel, IPhotosListPageViewModel
    {
        #region Fields

        private string _authenticationToken;

        #endregion

        #region Constructors

        public PhotosListPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            Load = BaseCommand.FromAction(g => LoadDataInternal());
            RetryLoadData = BaseCommand.FromAction(g => RetryLoadDataInternal());
        }

        #endregion
        #region Properties

        public override object TransferredData
        {
            set
            {
                // Any value that is not an int leaves ProjectId unchanged.
                if (!(value is int tempData)) return;
                ProjectId = tempData;
            }
        }

        public string PhotosListPageUrl
        {
            get
            {
                // The path is formatted with the invariant culture, so project 42 gives
                // shared/files.aspx?photo=1&projectoid=42 on any device. That path is prefixed
                // with the mobile base address, URL-encoded and appended to the web-view base
                // address.
                var pathAndQueries = string.Format(CultureInfo.InvariantCulture, "shared/files.aspx?photo=1&projectoid={0}", ProjectId);
                return ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                    WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + pathAndQueries);
            }
        }

        public ICommand HandleNavigation
        {
            // Each read of this property creates a new command.
            get => BaseCommand.FromTask(async dataFromWebView => await HandleNavigationAsync(dataFromWebView));
        }

        public int ProjectId { get; set; }

        public ICommand RetryLoadData { get; set; }

        public string ValidationToken
        {
            get => _authenticationToken;
            set
            {
                _authenticationToken = value;
                OnPropertyChanged(nameof(ValidationToken));
            }
        }



        bool INavigatingViewModel.IsBusy
        {
            get { return IsBusy; }
            set { IsBusy = value; }
        }
        #endregion

        #region Overriden Methods

        protected override Task ClearModelData()
        {
            // With the token cleared, the next Load fetches a new one.
            ProjectId = -9999;
            ValidationToken = null;
            return Task.CompletedTask;
        }

        #endregion

        #region CustomMethods

        private void LoadDataInternal()
        {
            // Skips the fetch when a token is already held, so the page keeps its token across
            // appearances until it closes or is cleared.
            if (!ValidationToken.IsBlank()) return;

            ValidationToken = UserData.ValidationToken;
            
            // A blank token from the user data shows the error message; LoadCompleted is set in
            // both branches.
            if (ValidationToken.IsBlank()) ShowErrorMessage("Please check your connection or try again later.");
            else ShowErrorScreen = false;
            LoadCompleted = true;
        }

        /// <summary>
        /// The web view's message is read as a JSON object of string pairs. An Event of
        /// showNativePhotosPage with a Url opens that URL in the modal photo page. Unparsable
        /// input, null, a missing key or any other event pops this page and clears the token.
        /// </summary>
        private async Task HandleNavigationAsync(object dataFromWebview)
        {
            await Task.Delay(0);
            string eventValue = string.Empty;
            string url = string.Empty;

            var isEventParsed = false;
            var isUrlParsed = false;

            try
            {
                var deserializedStringFromWebView = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(dataFromWebview.ToString());

                isEventParsed = deserializedStringFromWebView.TryGetValue("Event", out eventValue);
                isUrlParsed = deserializedStringFromWebView.TryGetValue("Url", out url);
            }
            catch (System.Exception) { }
            finally
            {
                if (isEventParsed && isUrlParsed && eventValue.Equals("showNativePhotosPage"))
                {
                    await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, url, false);
                }
                else
                {
                    await NavigationHelper.PopAsync<IPhotosListPageViewModel>(Navigation);
                    ValidationToken = null;
                }
            }
        }

        private void RetryLoadDataInternal()
        {
            // Reads the token unconditionally, replacing whatever was held.
            ValidationToken = UserData.ValidationToken;

            if (ValidationToken.IsBlank()) ShowErrorMessage("Please check your connection or try again later.");
            else ShowErrorScreen = false;
            LoadCompleted = true;
        }

        #endregion
    }
}
