/*
 * Shows one task, to-do, contact activity or issue as a web page and reacts to messages sent back
 * from that page. TransferredData stores the item's id, type and project id, and
 * TaskDetailsPageUrl builds the page address from those three values. Load copies the user's
 * validation token once and shows an error when no token is available, while RetryLoadData always
 * copies it again. HandleNavigation either opens the native photo page or tells the parent list
 * page to refresh and closes this page. ClearModelData resets the token and ids so the next Load
 * starts over.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Tasks
{
    public class TaskDetailsPageViewModel : NavigatingViewModel, ITaskDetailsPageViewModel
    {
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        /// <summary>
        /// Holds the token the page is shown with; while it is not blank, LoadDataAsync returns
        /// without doing anything.
        /// </summary>
        private string _validationToken;
        private int _taskId;
        private ItemType _taskItemType;
        private int _projectId;

        public TaskDetailsPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper,
            IPersistedDataWrapper persistedDataWrapper) : base(analyticsService, dialogService, userDataHelper,
            navigationHelper)
        {
            _persistedDataWrapper = persistedDataWrapper;

            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            RetryLoadData = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
            HandleNavigation = BaseCommand.FromTask(async (dataFromWebview) => await HandleNavigationAsync(dataFromWebview));
        }

        public ICommand RetryLoadData { get; }

        public string ValidationToken
        {
            get => _validationToken;
            set
            {
                _validationToken = value;
                OnPropertyChanged(nameof(ValidationToken));
            }
        }

        /// <summary>
        /// The URL is rebuilt from the current fields on every read, so TransferredData must be set
        /// before the view binds to it.
        /// </summary>
        public string TaskDetailsPageUrl => GetTaskDetailUrl();

        public ICommand HandleNavigation { get; }


        private async Task LoadDataAsync()
        {
            // A token that is already set means the page loaded earlier and has not been cleared,
            // so the token is not fetched again.
            if (!ValidationToken.IsBlank())
            {
                return;
            }

            ValidationToken = UserData.ValidationToken;
            await SetPageErrorState();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Unlike LoadDataAsync, this always takes the current token from UserData, so a token that
        /// became available later is picked up.
        /// </summary>
        private async Task RetryLoadDataAsync()
        {
            ValidationToken = UserData.ValidationToken;
            await SetPageErrorState();
            await Task.CompletedTask;
        }

        private async Task SetPageErrorState()
        {
            // A blank token leaves the page unable to authenticate the web view, so the error
            // message is shown instead of the page.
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

        /// <summary>
        /// Receives the web view's message and decides whether to open photos or leave the page.
        /// </summary>
        private async Task HandleNavigationAsync(object dataFromWebview)
        {
            await Task.Delay(0);
            var eventValue = string.Empty;
            var url = string.Empty;
            var isEventParsed = false;
            var isUrlParsed = false;
            try
            {
                // Messages are JSON objects of string pairs, for example
                // {"Event":"showNativePhotosPage","Url":"..."}, and both keys must be present for
                // the photo branch to be taken.
                var deserializedStringFromWebView =
                    JsonConvert.DeserializeObject<Dictionary<string, string>>(dataFromWebview.ToString());

                isEventParsed = deserializedStringFromWebView.TryGetValue("Event", out eventValue);
                isUrlParsed = deserializedStringFromWebView.TryGetValue("Url", out url);
            }
            catch (Exception)
            {
                // if it fails, it means we don't
                // want to read it as JSON, meaning the user is just navigating somewhere
                // so we don't want to "react" that since we want the navigation to
                // continue just like any other link
            }
            finally
            {
                // The finally block runs whether or not parsing succeeded, so a message that is
                // not JSON falls through to the branch that closes the page.
                if (isEventParsed && isUrlParsed && eventValue.Equals("showNativePhotosPage"))
                {
                    await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, url, false);
                }
                else
                {
                    // The parent page is sent true so that it can react to returning from details;
                    // for any other parent, no signal is sent but the page is still popped.
                    switch (ParentPage)
                    {
                        case ParentPageKey.Schedule:
                            NavigationHelper
                                .SendDataToModel<ITaskDetailsPageViewModel, INewScheduleTasksPageViewModel>(true);
                            break;
                        case ParentPageKey.Tasks:
                            NavigationHelper.SendDataToModel<ITaskDetailsPageViewModel, ITasksPageViewModel>(true);
                            break;
                    }

                    await NavigationHelper.PopAsync(Navigation, false);
                    // Clearing the token after popping lets the next LoadDataAsync fetch a fresh
                    // token instead of returning early.
                    ValidationToken = null;
                }
            }
        }

        private async Task ResetUIAsync()
        {
            ValidationToken = null;
            // The item type is not reset here and stays at its last value until TransferredData
            // sets it again.
            _projectId = _taskId = 0;
            await Task.CompletedTask;
        }


        public override object TransferredData
        {
            set
            {
                // Values of any other type are ignored, so the previous ids stay in place.
                if (value is TaskItemDetailDataTransfer dataTransfer)
                {
                    _taskId = dataTransfer.TaskId;
                    _taskItemType = dataTransfer.TaskItemType;
                    _projectId = dataTransfer.ProjectId;
                }
            }
        }

        protected override Task ClearModelData()
        {
            return ResetUIAsync();
        }

        /// <summary>
        /// Fills a relative page path by item type, with the project id as {0} and the item id as
        /// {1}; for a Contact, the project id fills contactid and the item id fills activityid.
        /// </summary>
        private string GetTaskDetailUrl()
        {
            var taskDetailUrl = string.Empty;
            switch (_taskItemType)
            {
                case ItemType.ToDo:
                    taskDetailUrl = "contractor/addtodo.aspx?id={1}&projectOID={0}";
                    break;
                case ItemType.Task:
                    taskDetailUrl = UserInfo.CoConUserType == UserType.Partner
                        ? "partner/PartnerSchDetail.aspx?returnUrl=schlist&id={1}&projectOID={0}"
                        : "contractor/SchDetail.aspx?id={1}&projectOID={0}";
                    break;
                case ItemType.Contact:
                    taskDetailUrl = "contractor/contactactivity.aspx?contactid={0}&activityid={1}";
                    break;
                case ItemType.Issue:
                    taskDetailUrl = "shared/addwarranty.aspx?id={1}&projectOID={0}";
                    break;
            }
            taskDetailUrl = string.Format(CultureInfo.InvariantCulture, taskDetailUrl, _projectId, _taskId);
            // The whole inner address, including the extra return and fromNewApp parameters, is
            // URL-encoded and then appended to the web view base URI.
            var fullUrl = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                          WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" +
                                               taskDetailUrl + "&return=AM" + "&fromNewApp=true");

            return fullUrl;
        }

        /// <summary>
        /// The explicit interface member forwards to the base IsBusy, so both the interface and the
        /// base class see the same flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }
    }
}
