/*
 * Backs the screen for composing a new message thread in one project. Setting TransferredData to a
 * project id prepares the base message model for a new Messages thread. Load then resets that
 * model, builds the menu of item types the user can attach, and, for users who are not clients,
 * sets up visibility. Visibility choices come back from the visibility page through ReceiveData,
 * and picking a menu entry opens the selectable-items page as a modal.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorListServices;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;
using System.Collections.Generic;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Communications.NewMessage
{
    public class ComposeNewMessagePageViewModel : MessageBaseViewModel, IComposeNewMessagePageViewModel
    {
        /// <summary>
        /// The project this screen was last opened for. It is compared against each new project id
        /// to decide whether cached data still applies.
        /// </summary>
        int _projectId;
        /// <summary>
        /// True only after a load has succeeded for the current _projectId; it lets a repeat Load
        /// skip the reload.
        /// </summary>
        bool _isProjectIdInMemory;

        readonly IFeatureHelper _featureHelper;

        public ComposeNewMessagePageViewModel(
            ICommunicationService communicationService,
            IPreferencesHelper preferencesHelper,
            IMediaServiceHelper mediaServiceHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            IContractorListServiceRepository contractorListServiceRepository,
            INavigationHelper navigationHelper,
            IConnectivity connectivity,
            IFeatureHelper featureHelper,
            IPersistedDataWrapper persistedDataWrapper)
            : base(
                contractorListServiceRepository,
                communicationService,
                preferencesHelper,
                mediaServiceHelper,
                analyticsService,
                dialogService,
                userDataHelper,
                navigationHelper,
                connectivity,
                persistedDataWrapper)
        {
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            NavigateToMoreConversations = BaseCommand.FromTask<object>(async (s) => await NavigateToMoreConversationsAsync(s));
            MenuItems = new ObservableRangeCollection<ItemType>();
            _featureHelper = featureHelper;
        }

        #region IViewModelModalData

        public override object TransferredData
        {
            set
            {
                if (value is int projectId)
                {
                    // Stays true only if the same project comes in again. For example, after
                    // project 5 has loaded the flag is true; passing 5 again keeps it true, while
                    // passing 7 clears it, so the next Load rebuilds everything.
                    _isProjectIdInMemory = _isProjectIdInMemory && _projectId == projectId;
                    _projectId = projectId;
                    ProjectId = _projectId;
                    CType = CommentType.Messages;
                    ThreadId = -1; // Indicates new thread
                    IsFromComposeNewMessagePage = true;
                }
            }
        }

        #endregion

        #region Public Properties

        public ObservableRangeCollection<ItemType> MenuItems { get; }

        #endregion

        #region Commands

        public ICommand NavigateToMoreConversations { get; }

        #endregion

        #region Public Methods

        async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;

            // 300 seconds is the five-minute span handed to NeedsToRefresh when deciding whether
            // the same project may skip reloading.
            await LoadDataInternalAsync(300);

            LoadCompleted = true;
            IsBusy = false;
        }

        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        /// <summary>
        /// Accepts data only when it comes from the visibility page as a
        /// VisibilityPageDataTransfer; all other senders and payloads are ignored.
        /// </summary>
        void INavigatingViewModel.ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) != typeof(IVisibilityPageViewModel))
            {
                return;
            }

            if (!(dataToReceive is VisibilityPageDataTransfer data))
            {
                return;
            }

            IsNewMessageVisibleToClient = data.IsMessageVisibleToClient;
            IsNewMessageVisibleToPartner = data.IsMessageVisibleToPartner;
        }

        #endregion

        #region Private Methods

        async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                // Skips the reload only when this project was already loaded and NeedsToRefresh
                // reports the span has not passed.
                if (_isProjectIdInMemory && !NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    return;
                }

                // The base model is reset first, so fields left over from an earlier project or
                // draft do not carry into the new thread.
                await ResetBaseModelAsync();

                var menuItems = await GetMenuItems();
                MenuItems.ReplaceRange(menuItems);

                // Client users skip visibility setup, because the visibility choices are for other
                // user types.
                if (UserData.CurrentUserType != UserType.Client)
                {
                    await InitializeVisibilitySettingsAsync();
                }

                LastRefreshTime = DateTime.UtcNow;
                ShowErrorScreen = false;
                // Set last, so an exception anywhere above leaves the flag unset and the next Load
                // tries again, with ErrorHappened handling the failure.
                _isProjectIdInMemory = true;
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
            }

            await Task.CompletedTask;
        }

        async Task NavigateToMoreConversationsAsync(object type)
        {
            if (!(type is ItemType comesFromType))
            {
                return;
            }

            // Uses the project id from TransferredData, so this command relies on a project having
            // been passed in first.
            var selected = new ConversationsPageDataTransfer
            {
                ProjectId = _projectId,
                SelectedType = comesFromType
            };

            // Opened as a modal on top of the compose screen, unlike the push used when moving a
            // comment.
            await NavigationHelper.NavigateModalAsync<ICommunicationSelectableItemsPageViewModel>(Navigation, selected);
        }

        /// <summary>
        /// Chooses the menu by the user's type from UserInfo. Partners and clients get fixed lists.
        /// Contractors get four base items plus one item for each feature enabled for their
        /// contractor id: Cost_Map, Purchase_Orders and Scheduler. For example, a contractor with
        /// only Scheduling enabled gets Drawings, To_Dos, Current_Selections, Work_Orders and
        /// Scheduler.
        /// </summary>
        async Task<IEnumerable<ItemType>> GetMenuItems()
        {
            switch (UserInfo.CoConUserType)
            {
                case UserType.Partner:
                    return new List<ItemType>
                    {
                        ItemType.Drawings,
                        ItemType.Current_Selections,
                        ItemType.Work_Orders,
                        ItemType.Purchase_Orders,
                    };
                case UserType.Client:
                    return new List<ItemType>
                    {
                        ItemType.Drawings,
                        ItemType.To_Dos,
                        ItemType.Current_Selections,
                        ItemType.Work_Orders,
                        ItemType.Cost_Map,
                        ItemType.Scheduler,
                    };
                case UserType.Contractor:
                    var items = new List<ItemType>
                    {
                        ItemType.Drawings,
                        ItemType.To_Dos,
                        ItemType.Current_Selections,
                        ItemType.Work_Orders,
                    };

                    // The feature checks are awaited one after another, so the order of the added
                    // items is always Cost_Map, then Purchase_Orders, then Scheduler.
                    if (await _featureHelper.IsFeatureEnabled(FeatureType.EstimateAndPotentialSelections, UserData.ContractorId))
                    {
                        //Editing this causes a crash on the web portal
                        //because the specific list they filtered is no longer available (cost selections),
                        //and instead they filter it on population. Keeping this here so that the mobile is
                        //consistent in its behavior
                        items.Add(ItemType.Cost_Map);
                    }

                    if (await _featureHelper.IsFeatureEnabled(FeatureType.OrderedSelectionWorkflow, UserData.ContractorId))
                    {
                        items.Add(ItemType.Purchase_Orders);
                    }

                    if (await _featureHelper.IsFeatureEnabled(FeatureType.Scheduling, UserData.ContractorId))
                    {
                        items.Add(ItemType.Scheduler);
                    }

                    return items;
                // Any other user type gets null instead of a list.
                default:
                    return null;
            }
        }

        #endregion
    }
}
