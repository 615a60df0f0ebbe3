/*
 * Shows a menu of conversation types that a comment can be moved to, built from the
 * MoveCommentPageDataTransfer given through TransferredData. That data must be set before Load
 * runs, because both building the menu and navigating read _transferredData. When the user picks
 * Messages, the comment is moved at once through the communication service, and the app pops back
 * to the conversation thread page with the result. Any other type forwards the transferred data to
 * the selectable-items view model and then pushes that page, so the user can choose the target
 * item there.
 */
using System;
using MvvmHelpers;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Comments;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System.Collections.Generic;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Repositories;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications.MoveComment
{
    public class MoveCommentTopicPageViewModel : NavigatingViewModel, IMoveCommentTopicPageViewModel
    {
        readonly ICommunicationService _communicationService;
        readonly IConnectivity _connectivityService;

        MoveCommentPageDataTransfer _transferredData;


        public MoveCommentTopicPageViewModel
        (
            ICommunicationService communicationService,
            IConnectivity connectivityService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper
        ) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _communicationService = communicationService;
            _connectivityService = connectivityService;

            MenuItems = new ObservableRangeCollection<ItemType>();

            // Load and Retry run the same routine, because building the menu needs no network call
            // and a retry has nothing extra to recover.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            NavigateToMoreConversations = BaseCommand.FromTask<object>(async (s) => await NavigateToMoreConversationsAsync(s));
        }

        #region Overriden Methods

        protected override Task ClearModelData()
        {
            MenuItems.Clear();

            return Task.CompletedTask;
        }

        #endregion

        #region IViewModelModalData

        public override object TransferredData
        {
            set
            {
                // Values of any other type are ignored, so the data set earlier stays in place.
                if (!(value is MoveCommentPageDataTransfer data))
                {
                    return;
                }

                _transferredData = data;
            }
        }

        #endregion

        #region Public Properties

        public ObservableRangeCollection<ItemType> MenuItems { get; set; }

        #endregion

        #region Commands

        public ICommand NavigateToMoreConversations { get; }

        #endregion

        #region Public Methods

        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs synchronously apart from the final awaited completed task, so IsBusy is true only
        /// for the time it takes to replace the list.
        /// </summary>
        async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;

            MenuItems.ReplaceRange(GetMenuItems());

            LoadCompleted = true;
            IsBusy = false;

            await Task.CompletedTask;
        }

        async Task NavigateToMoreConversationsAsync(object type)
        {
            // The command parameter is the ItemType of the tapped menu entry; anything else is
            // ignored.
            if (!(type is ItemType comesFromType))
            {
                return;
            }

            // Messages is not a list of items to choose from, so the move is done here rather than
            // on the next page.
            if (comesFromType == ItemType.Messages)
            {
                await NavigateToConversationThreadAsync();
                return;
            }

            // Necessary to send data to ICommunicationSelectableItemsPageViewModel, since it does not currently
            // implement IViewModelModalData<ConversationsPageDataTransfer> because the data transfer is
            // also used as a model
            NavigationHelper.SendDataToModel<IMoveCommentTopicPageViewModel, ICommunicationSelectableItemsPageViewModel>(_transferredData);

            // The selectable-items page receives the project and the chosen type through this
            // object, separate from the comment data sent just above.
            var selected = new ConversationsPageDataTransfer
            {
                ProjectId = _transferredData.ProjectId,
                SelectedType = comesFromType,
            };

            await NavigationHelper.NavigateAsync<ICommunicationSelectableItemsPageViewModel>(Navigation, selected);
        }

        async Task NavigateToConversationThreadAsync()
        {
            var errorTitle = GetTranslation("Default_Error_Title");
            // Reset in the finally block, so the busy state is cleared on success, on a validation
            // error and on an exception.
            IsBusy = true;

            var comment = _transferredData.Comment;

            try
            {
                // Moves the comment into the project's message conversation, using the comment's
                // own key, type and client and partner visibility, with the project id in both id
                // slots and a Conversation target.
                var response = await _communicationService.MoveCommentToMessages(
                    comment.CommentFK,
                    comment.CommentTypeId.ToItemType(),
                    comment.IsVisibleToClient,
                    comment.IsVisibleToPartner,
                    MessageEntityType.Nothing,
                    comment.CommentOId,
                    _transferredData.ProjectId,
                    _transferredData.ProjectId,
                    MoveMessageTargetType.Conversation);

                // Only a response without a validation error counts as a successful move; a failed
                // move falls through to the generic error dialog below.
                if (!response.ValidationError)
                {
                    // Describes the project's message thread, with the project id used as the
                    // thread id, so the thread page can show the moved comment.
                    var dataTransfer = new ConversationThreadPageDataTransfer
                    {
                        CType = CommentType.Messages,
                        ProjectId = _transferredData.ProjectId,
                        ThreadId = _transferredData.ProjectId,
                        ThreadName = "Messages"
                    };

                    // The data is sent before the pop, so the thread page already holds it when it
                    // becomes visible again.
                    NavigationHelper.SendDataToModel<IMoveCommentTopicPageViewModel, IConversationThreadPageViewModel>(dataTransfer);
                    await NavigationHelper.PopToAsync<IConversationThreadPageViewModel>(Navigation, false);
                    return;
                }

                var message = GetTranslation("Default_Error_Body");
                await DisplayMessage(errorTitle, message);
            }
            catch(Exception ex)
            {
                LogException(ex);

                // When the call throws, the connectivity state decides which message to show:
                // offline gets a connection-failure text with a close label, and online gets the
                // generic error body.
                if (!_connectivityService.IsConnected)
                {
                    var message = GetTranslation("ConnectionFailure");
                    var cancel = GetTranslation("MessageDialog_Close_Label");
                    await DisplayMessage(errorTitle, message, cancel);
                }
                else
                {
                    var message = GetTranslation("Default_Error_Body");
                    await DisplayMessage(errorTitle, message);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the destinations. Messages is left out when the comment is already a message, and
        /// Purchase_Orders is added only when the user info attached to the comment is a Partner.
        /// For example, a To_Dos comment from a partner gives Messages, Drawings, To_Dos,
        /// Current_Selections, Work_Orders and Purchase_Orders, while a Messages comment from a
        /// non-partner gives the four fixed items.
        /// </summary>
        IEnumerable<ItemType> GetMenuItems()
        {
            var items = new List<ItemType>();

            if (_transferredData.Comment.CommentTypeId != CommentType.Messages)
            {
                items.Add(ItemType.Messages);
            }

            items.AddRange(new List<ItemType>
            {
                ItemType.Drawings,
                ItemType.To_Dos,
                ItemType.Current_Selections,
                ItemType.Work_Orders,
            });

            if (_transferredData.Comment.UserInfoData.CoConUserType == UserType.Partner)
            {
                items.Add(ItemType.Purchase_Orders);
            }

            return items;
        }

        #endregion
    }
}
