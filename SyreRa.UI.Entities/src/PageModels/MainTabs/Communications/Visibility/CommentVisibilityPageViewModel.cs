/*
 * Shows and edits who can see one comment: whether clients can see it, whether partners can see
 * it, and which conversation partners are included. It also offers a move action. TransferredData
 * supplies the comment and its project or bid context. Load fetches the conversation's visibility
 * settings, and UpdateUIAsync derives every page flag from them. The two toggles change the
 * comment, save it, and roll back on failure. Partner editing goes to a selection page, which
 * returns its list through ReceiveData; the next Load recognises that return and submits only the
 * added and removed partner ids instead of reloading.
 */
namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications.Visibility
{
    using SyreRa.Core.Entities.Enums;
    using SyreRa.Core.Entities.Extensions;
    using SyreRa.Core.Entities.Interfaces.Http;
    using SyreRa.Core.Entities.Interfaces.Platform;
    using SyreRa.Core.Entities.Interfaces.Repositories;
    using SyreRa.Core.Entities.Interfaces.Services;
    using SyreRa.Core.Entities.Responses.Authentication;
    using SyreRa.Core.Entities.Responses.Comments;
    using SyreRa.UI.Entities.Commands;
    using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.MoveComment;
    using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility;
    using SyreRa.UI.Entities.Interfaces.Common;
    using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
    using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment;
    using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
    using SyreRa.UI.Entities.Interfaces.Navigation;
    using SyreRa.UI.Entities.PageModels.Base;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public class CommentVisibilityPageViewModel : NavigatingViewModel, ICommentVisibilityPageViewModel
    {
        private bool _isPageHeaderVisible;
        /// <summary>
        /// Set just before navigating to partner selection, so the Load that runs when this page
        /// reappears is treated as a return rather than a fresh load; that Load clears it again.
        /// </summary>
        private bool _navigatingToSelectPartners;
        /// <summary>
        /// Set by ReceiveData when a selection comes back, and cleared only after the partner
        /// update succeeds; without it, backing out of the selection page would still submit a
        /// change.
        /// </summary>
        private bool _isPartnersUpdated;
        private bool _isMoveCommentButtonVisible;
        private readonly ICommunicationService _communicationService;
        private readonly IConnectivity _connectivity;
        private List<UserInfo> _selectedPartners;
        /// <summary>
        /// The desired partner list from the selection page, compared by UserOId against
        /// VisibilitySettings.ConversationPartners to build the add and remove id lists. It may be
        /// the very list object received in ReceiveData, not a copy.
        /// </summary>
        private List<UserInfo> _updatedPartners;
        private bool _clientMessageVisibility;
        private bool _partnerMessageVisibility;
        private bool _isPartnerListPopulated;
        private bool _isUpdatePartnerVisible;
        private ConversationVisibilitySettings _visibilitySettings;
        /// <summary>
        /// Holds the comment, project id and bid context that every service call needs; it must be
        /// set through TransferredData before Load runs, or the calls below dereference null.
        /// </summary>
        private CommentVisibilityPageDataTransfer _trasferredData;

        public CommentVisibilityPageViewModel(ICommunicationService communicationService, IConnectivity connectivity, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _communicationService = communicationService;
            _connectivity = connectivity;
            _updatedPartners = new List<UserInfo>();
            Load = BaseCommand.FromTask(() => LoadDataAsync());
            ToggleClientVisibility = BaseCommand.FromTask(() => ToggleClientVisibilityAsync());
            TogglePartnerVisibility = BaseCommand.FromTask(() => TogglePartnerVisibilityAsync());
            NavigateToUpdatePartners = BaseCommand.FromTask(() => NavigateToUpdatePartnersAsync());
            NavigateToMoveComment = BaseCommand.FromTask(() => NavigateToMoveCommentAsync());
            // Retry runs the same load as Load, so after an error the settings are fetched again
            // from scratch.
            Retry = BaseCommand.FromTask(() => LoadDataAsync());
        }

        public bool IsPageHeaderVisible
        {
            get
            {
                return _isPageHeaderVisible;
            }
            set
            {
                _isPageHeaderVisible = value;
                OnPropertyChanged(nameof(IsPageHeaderVisible));
            }
        }

        public override object TransferredData
        {
            set
            {
                // Payloads of any other type are ignored, leaving the previously transferred
                // comment in place.
                if (!(value is CommentVisibilityPageDataTransfer dataTransfer))
                {
                    return;
                }

                _trasferredData = dataTransfer;
                SelectedComment = _trasferredData.Comment;
            }
        }

        public bool IsMoveCommentButtonVisible
        {
            get
            {
                return _isMoveCommentButtonVisible;
            }
            set
            {
                _isMoveCommentButtonVisible = value;
                OnPropertyChanged(nameof(IsMoveCommentButtonVisible));
            }
        }

        public bool IsPartnerListPopulated
        {
            get
            {
                return _isPartnerListPopulated;
            }
            set
            {
                _isPartnerListPopulated = value;
                OnPropertyChanged(nameof(IsPartnerListPopulated));
            }
        }

        public bool IsUpdatePartnerVisible
        {
            get
            {
                return _isUpdatePartnerVisible;
            }
            set
            {
                _isUpdatePartnerVisible = value;
                OnPropertyChanged(nameof(IsUpdatePartnerVisible));
            }
        }

        public bool ClientMessageVisibility
        {
            get
            {
                return _clientMessageVisibility;
            }
            set
            {
                _clientMessageVisibility = value;
                OnPropertyChanged(nameof(ClientMessageVisibility));
            }
        }

        public bool PartnerMessageVisibility
        {
            get
            {
                return _partnerMessageVisibility;
            }
            set
            {
                _partnerMessageVisibility = value;
                OnPropertyChanged(nameof(PartnerMessageVisibility));
            }
        }

        public ConversationVisibilitySettings VisibilitySettings
        {
            get
            {
                return _visibilitySettings;
            }
            set
            {
                _visibilitySettings = value;
                OnPropertyChanged(nameof(VisibilitySettings));
            }
        }

        public Comment SelectedComment { get; set; }

        public List<UserInfo> SelectedPartners
        {
            get
            {
                return _selectedPartners;
            }
            set
            {
                _selectedPartners = value;
                OnPropertyChanged(nameof(SelectedPartners));
            }
        }

        public DateFormat UserDateFormat => UserInfo.DateFormat;

        public ICommand NavigateToMoveComment { get; }

        public ICommand NavigateToUpdatePartners { get; }

        public ICommand ToggleClientVisibility { get; }

        public ICommand TogglePartnerVisibility { get; }

        /// <summary>
        /// SelectedPartners is a copy made in UpdateUIAsync, so clearing it here does not touch
        /// VisibilitySettings.ConversationPartners. The pending partner selection and its flags are
        /// not reset here.
        /// </summary>
        protected override Task ClearModelData()
        {
            SelectedComment = null;
            SelectedPartners?.Clear();
            VisibilitySettings = null;
            IsMoveCommentButtonVisible = false;
            IsPartnerListPopulated = false;
            IsUpdatePartnerVisible = false;
            return Task.CompletedTask;
        }

        private async Task LoadDataAsync()
        {
            // Returning from partner selection: nothing is refetched. LoadCompleted is set at once
            // because no fetch is pending. If no selection came back, the page stays as it was;
            // otherwise the partner change is submitted.
            if (_navigatingToSelectPartners)
            {
                LoadCompleted = true;
                _navigatingToSelectPartners = false;
                if (!_isPartnersUpdated)
                {
                    return;
                }

                await UpdateCommentPartnersAsync();
                return;
            }

            // A fresh load shows the busy state. ShowErrorScreen is cleared only when both steps
            // succeed, and the finally block ends the busy state whichever way the load finishes.
            IsBusy = true;
            LoadCompleted = false;

            try
            {
                await LoadVisibilitySettingsAsync();
                await UpdateUIAsync();
                ShowErrorScreen = false;
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        private async Task LoadVisibilitySettingsAsync()
        {
            // For bids, the bidder id identifies the conversation, otherwise the comment's
            // CommentFK does; every service call in this class picks the id the same way.
            ConversationVisibilitySettingsResponse response = await _communicationService.GetConversationVisibilitySettings(_trasferredData.IsBid ? _trasferredData.BidderId : SelectedComment.CommentFK,
                                                                                                                           SelectedComment.CommentOId,
                                                                                                                           SelectedComment.CommentTypeId,
                                                                                                                           _trasferredData.ProjectId);

            VisibilitySettings = new ConversationVisibilitySettings(response);
            await Task.CompletedTask;
        }

        private async Task ToggleClientVisibilityAsync()
        {
            // Continues only when the bound switch value differs from the comment's stored flag,
            // meaning the user has flipped the switch. After the last assignment below the two
            // match again, so a repeated invocation does nothing.
            if (SelectedComment == null || ClientMessageVisibility == SelectedComment.IsVisibleToClient)
            {
                return;
            }

            // The flag is changed on the comment before saving because
            // UpdateCommentVisibilityAsync reads the new value from SelectedComment. Example:
            // stored true, switch turned off, so the comment becomes false; if the save fails it
            // is set back to true, and the final line returns the switch to true.
            bool clientVisibilityBeforeSaving = SelectedComment.IsVisibleToClient;
            SelectedComment.IsVisibleToClient = !clientVisibilityBeforeSaving;
            bool response = await UpdateCommentVisibilityAsync(isUserComment: true);
            if (!response)
            {
                // Revert
                SelectedComment.IsVisibleToClient = clientVisibilityBeforeSaving;
            }

            ClientMessageVisibility = SelectedComment.IsVisibleToClient;
        }

        private async Task TogglePartnerVisibilityAsync()
        {
            if (SelectedComment == null || PartnerMessageVisibility == SelectedComment.IsVisibleToPartner)
            {
                return;
            }

            // Same optimistic change and rollback as the client toggle, applied to partner
            // visibility.
            bool partnerVisibilityBeforeSaving = SelectedComment.IsVisibleToPartner;
            SelectedComment.IsVisibleToPartner = !partnerVisibilityBeforeSaving;
            bool response = await UpdateCommentVisibilityAsync(isUserComment: false);
            if (!response)
            {
                // Revert
                SelectedComment.IsVisibleToPartner = partnerVisibilityBeforeSaving;
            }

            PartnerMessageVisibility = SelectedComment.IsVisibleToPartner;
        }

        /// <summary>
        /// isUserComment true saves client visibility and false saves partner visibility. The
        /// method returns true only when the service reports no validation error. On success it
        /// sends true to the conversation thread page model so that page can react to the change.
        /// An exception is logged and shown as a connection message when offline, or a general
        /// error otherwise, and it also yields false.
        /// </summary>
        private async Task<bool> UpdateCommentVisibilityAsync(bool isUserComment)
        {
            string errorTitle = GetTranslation("Default_Error_Title");

            try
            {
                UpdateCommentOperationResult response;
                if (isUserComment)
                {
                    response = await _communicationService.UpdateCommentClientVisibility(_trasferredData.IsBid ? _trasferredData.BidderId : SelectedComment.CommentFK,
                                                                                          SelectedComment.CommentOId,
                                                                                          SelectedComment.CommentTypeId,
                                                                                          _trasferredData.ProjectId,
                                                                                          SelectedComment.IsVisibleToClient);
                }
                else
                {
                    response = await _communicationService.UpdateCommentPartnerVisibility(_trasferredData.IsBid ? _trasferredData.BidderId : SelectedComment.CommentFK,
                                                                                           SelectedComment.CommentOId,
                                                                                           SelectedComment.CommentTypeId,
                                                                                           _trasferredData.ProjectId,
                                                                                           SelectedComment.IsVisibleToPartner);

                }

                if (!response.ValidationError)
                {
                    NavigationHelper.SendDataToModel<ICommentVisibilityPageViewModel, IConversationThreadPageViewModel>(true);
                    return true;
                }
                else
                {
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (!_connectivity.IsConnected)
                {
                    await DisplayMessage(errorTitle, GetTranslation("ConnectionFailure"), GetTranslation("MessageDialog_Close_Label"));
                }
                else
                {
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
                }

                return false;
            }
        }

        private async Task UpdateCommentPartnersAsync()
        {
            string errorTitle = GetTranslation("Default_Error_Title");
            IsBusy = true;
            try
            {
                // Only the differences are sent: ids to add and ids to remove, computed from the
                // current conversation partners before they are replaced below.
                UpdateCommentPartnersResult response = await _communicationService.UpdateCommentPartners(
                    false,
                    _trasferredData.IsBid ? _trasferredData.BidderId : SelectedComment.CommentFK,
                    string.Empty,
                    GetPartnerIdsToAdd(),
                    GetPartnerIdsToRemove(),
                    SelectedComment.CommentOId,
                    SelectedComment.CommentTypeId,
                    _trasferredData.ProjectId,
                    false);

                if (!response.ValidationError)
                {
                    // Copied because _updatedPartners is cleared next; without the copy, the
                    // conversation partners would be left empty.
                    VisibilitySettings.ConversationPartners = new List<UserInfo>(_updatedPartners);

                    await UpdateUIAsync();

                    // Reset only on success. After a validation error or exception, the displayed
                    // settings stay unchanged and the pending selection is kept.
                    _updatedPartners.Clear();
                    _isPartnersUpdated = false;
                }
                else
                {
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (!_connectivity.IsConnected)
                {
                    await DisplayMessage(errorTitle, GetTranslation("ConnectionFailure"), GetTranslation("MessageDialog_Close_Label"));
                }
                else
                {
                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task NavigateToUpdatePartnersAsync()
        {
            // The lists are copies, so edits on the selection page cannot alter
            // VisibilitySettings; changes come back only through ReceiveData.
            SelectPartnerPageDataTransfer dataTransfer = new()
            {
                AllPartners = new List<UserInfo>(VisibilitySettings.ProjectPartners),
                SelectedPartners = new List<UserInfo>(VisibilitySettings.ConversationPartners),
                IsFromCommentVisibilityPage = true
            };

            // Set before navigating so the Load that fires when this page reappears sees it.
            _navigatingToSelectPartners = true;
            await NavigationHelper.NavigateAsync<ISelectPartnersPageViewModel>(Navigation, dataTransfer, false);
        }

        private async Task NavigateToMoveCommentAsync()
        {
            MoveCommentPageDataTransfer dataTransfer = new()
            {
                Comment = SelectedComment,
                ProjectId = _trasferredData.ProjectId
            };

            await NavigationHelper.NavigateAsync<IMoveCommentTopicPageViewModel>(Navigation, dataTransfer, false);
        }

        /// <summary>
        /// Partners in the new selection whose UserOId is not among the current conversation
        /// partners. Example: current {1, 2}, selected {2, 3} gives [3] to add. An empty selection
        /// gives no additions.
        /// </summary>
        private List<int> GetPartnerIdsToAdd()
        {
            return _updatedPartners.Where(selectedPartner => VisibilitySettings.ConversationPartners.All(partner => partner.UserOId != selectedPartner.UserOId))
                                   .Select(user => user.UserOId)
                                   .ToList();
        }

        /// <summary>
        /// Current conversation partners whose UserOId is absent from the new selection. With
        /// current {1, 2} and selected {2, 3}, this gives [1]; an empty selection removes every
        /// current partner.
        /// </summary>
        private List<int> GetPartnerIdsToRemove()
        {
            return VisibilitySettings.ConversationPartners.Where(partner => _updatedPartners.All(selectedPartner => partner.UserOId != selectedPartner.UserOId))
                                                          .Select(user => user.UserOId)
                                                          .ToList();
        }

        private async Task UpdateUIAsync()
        {
            // Only app (contractor) users can move a comment. To-do comments and comments that
            // already carry moved text cannot be moved.
            IsMoveCommentButtonVisible = (UserData.CurrentUserType is UserType.AppUser or UserType.Contractor) &&
                                         SelectedComment.CommentTypeId != CommentType.ToDo &&
                                         !SelectedComment.CommentMovedTextExists;

            // TransferredData assigns this same comment object to SelectedComment, and the toggles
            // change it in place, so these switches show the saved or rolled-back state.
            ClientMessageVisibility = _trasferredData.Comment.IsVisibleToClient;
            PartnerMessageVisibility = _trasferredData.Comment.IsVisibleToPartner;

            IsPageHeaderVisible = UserData.CurrentUserType is UserType.AppUser or UserType.Contractor;

            // Partner editing is offered only to app (contractor) users, and only when partner
            // visibility is limited or project-wide.
            IsUpdatePartnerVisible = (UserData.CurrentUserType is UserType.AppUser or UserType.Contractor) &&
                                     (VisibilitySettings.PartnerConversationVisibilityType == ConversationVisibilityType.Visible_To_Limited_Partners ||
                                      VisibilitySettings.PartnerConversationVisibilityType == ConversationVisibilityType.Visible_To_Project_Partners);

            // SelectedPartners gets a separate list, so clearing it in ClearModelData leaves the
            // settings intact.
            IsPartnerListPopulated = VisibilitySettings.ConversationPartners.HasItems();
            SelectedPartners = new List<UserInfo>(VisibilitySettings.ConversationPartners);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Accepts only a SelectPartnerPageDataTransfer sent on behalf of the partner selection
        /// page model; anything else is ignored and no update is marked pending.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (!(typeof(T) == typeof(ISelectPartnersPageViewModel))
                || dataToReceive is not SelectPartnerPageDataTransfer receivedData)
            {
                return;
            }

            _isPartnersUpdated = true;

            // A non-empty selection is kept by reference. An empty one clears the pending list, so
            // the next submit removes every current conversation partner.
            if (receivedData.SelectedPartners.Any())
            {
                _updatedPartners = receivedData.SelectedPartners;
            }
            else
            {
                _updatedPartners.Clear();
            }
        }
    }
}
