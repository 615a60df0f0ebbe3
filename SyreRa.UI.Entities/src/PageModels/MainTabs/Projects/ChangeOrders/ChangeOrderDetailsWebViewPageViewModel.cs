/*
 * Hosts a change order's detail page inside a web view and reacts to messages the page posts back.
 * Navigation passes a change order id through TransferredData, and the project id comes from the
 * current project helper; the view loads ChangeOrderDetailsPageUrl, which is built from both ids.
 * The web view also needs ValidationToken: Load copies it from user data once, while Retry always
 * refreshes it, and either one sets LoadCompleted and shows an error when no token is available.
 * Messages from the page reach HandleNavigation, which either opens the native photo page or
 * closes this page and clears the token.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Exceptions;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using Newtonsoft.Json;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderDetailsWebViewPageViewModel : NavigatingViewModel, IChangeOrderDetailsWebViewPageViewModel
    {
        /// <summary>
        /// Backing field for ValidationToken; null or blank means the web view has no token yet.
        /// </summary>
        private string _authenticationToken;
        private int _projectId;
        private int _changeOrderId;

        private readonly ICurrentProjectHelper _currentProjectHelper;
        public ChangeOrderDetailsWebViewPageViewModel(ICurrentProjectHelper currentProjectHelper,
                                                      IAnalyticsService analyticsService,
                                                      IMessageDialogService dialogService,
                                                      IUserDataHelper userDataHelper,
                                                      INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            Load = BaseCommand.FromAction(_ => LoadDataInternal());
            Retry = BaseCommand.FromAction(_ => RetryLoadDataInternal());
        }

        public override object TransferredData
        {
            set
            {
                // Payloads of any other type are ignored, so the ids stored earlier stay in place.
                if (value is not ChangeOrderDetailsPageDataTransfer dataTransfer)
                    return;

                // The project id is read from the current project when the data arrives, not from
                // the payload.
                _projectId = _currentProjectHelper.ProjectId;
                _changeOrderId = dataTransfer.ChangeOrderId;
            }
        }

        public string ChangeOrderDetailsPageUrl
        {
            get
            {
                // For change order 42 in project 7 this yields
                // "shared/approvaldocdetail.aspx?id=42&projectOID=7".
                string relativeUrl = string.Format(CultureInfo.InvariantCulture,
                                                      "shared/approvaldocdetail.aspx?id={0}&projectOID={1}",
                                                      _changeOrderId,
                                                      _projectId);

                // The whole mobile URL, including the extra fromNewApp flag, is URL-encoded before
                // it is appended. Its ?, & and = become %3F, %26 and %3D, so it travels as one
                // value after the web view base URI rather than as separate query parameters.
                string webviewWrappedUrl = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri + WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + relativeUrl + "&fromNewApp=true");

                return webviewWrappedUrl;
            }
        }

        public ICommand HandleNavigation => BaseCommand.FromTask(async dataFromWebview => await HandleNavigationAsync(dataFromWebview));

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
            _projectId = -9999;
            ValidationToken = null;

            return Task.CompletedTask;
        }

        private void LoadDataInternal()
        {
            // A token that is already held is kept, so later loads do nothing until ClearModelData
            // or a page-close message resets it.
            if (!ValidationToken.IsBlank())
                return;

            ValidationToken = UserData.ValidationToken;

            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }

        private async Task HandleNavigationAsync(object dataFromWebview)
        {
            await Task.Delay(0);

            string eventValue = string.Empty;
            string url = string.Empty;
            bool isEventParsed = false;
            bool isUrlParsed = false;

            try
            {
                // Expects a JSON object of string pairs such as
                // {"Event":"showNativePhotosPage","Url":"..."}; a null payload or invalid JSON
                // throws here and leaves both flags false.
                var deserializedStringFromWebView = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataFromWebview.ToString());
                isEventParsed = deserializedStringFromWebView.TryGetValue("Event", out eventValue);
                isUrlParsed = deserializedStringFromWebView.TryGetValue("Url", out url);
            }
            catch (Exception e)
            {
                // Do nothing, client app should not crash just because the webview triggered an event that we don't know how to handle
            }
            finally
            {
                // Because this runs in finally, every message ends in a navigation. Only the photo
                // event with both keys present opens the photo page with the given url; anything
                // else, including input that cannot be parsed, pops this page.
                if(isEventParsed & isUrlParsed && eventValue.Equals("showNativePhotosPage"))
                {
                    await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, url);
                }
                else
                {
                    await NavigationHelper.PopAsync(Navigation, false);
                    // Clearing the token makes the next Load read it again from user data.
                    ValidationToken = null;
                }
            }
        }

        private void RetryLoadDataInternal()
        {
            // Unlike Load, Retry reads the token again even when one is already set.
            ValidationToken = UserData.ValidationToken;

            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }
    }
}
