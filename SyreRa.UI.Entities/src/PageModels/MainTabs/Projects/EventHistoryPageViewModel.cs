/*
 * Shows the event history of one association, a type plus an id received through navigation, as a
 * list of two-line rows. Navigation hands in an EventHistoryDataTransfer through TransferredData,
 * which stores the title and association and clears LastRefreshTime. The Load and Retry commands
 * then run LoadDataAsync, which wraps the fetch in the busy and completed flags. The fetch asks
 * the project client service for the items and maps each event's message, display date and id into
 * a row. It then replaces the whole list in one step, and ClearModelData empties both the title
 * and the list.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using IEventHistoryPageViewModel = SyreRa.UI.Entities.Interfaces.MainTabs.Projects.IEventHistoryPageViewModel;
using DefaultTwoRowDisplayModel = SyreRa.UI.Entities.DisplayModels.Defaults.DefaultTwoRowDisplayModel;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Events;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects
{
    public class EventHistoryPageViewModel : NavigatingViewModel, IEventHistoryPageViewModel
    {
        /// <summary>
        /// Current association, compared on each transfer so that a repeat of the same association
        /// keeps the list already loaded.
        /// </summary>
        EventAssociationType _associationType;
        int _associationId;
        string _pageTitle;

        readonly IProjectClientService _projectClientService;


        public EventHistoryPageViewModel(IProjectClientService projectClientService, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
        : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _projectClientService = projectClientService;

            // Load reuses data younger than ClientConstants.NeedsToRefreshTimeInSeconds, while
            // Retry passes 1 so almost any earlier load counts as old enough to fetch again.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync(1));

            EventHistoryDisplayList = new ObservableRangeCollection<DefaultTwoRowDisplayModel>();
        }


        protected override Task ClearModelData() => ResetDataAsync();
        private async Task ResetDataAsync()
        {
            PageTitle = string.Empty;
            EventHistoryDisplayList.Clear();

            await Task.CompletedTask;
        }

        public override object TransferredData
        {
            set
            {
                // Data of any other type is ignored and leaves the page as it was.
                if (value is EventHistoryDataTransfer receivedData)
                {
                    if (receivedData.AssociationType == _associationType && receivedData.AssociationId == _associationId)
                        return;

                    PageTitle = receivedData.PageTitle;
                    _associationType = receivedData.AssociationType;
                    _associationId = receivedData.AssociationId;

                    // The oldest possible refresh time means the next NeedsToRefresh check sees no
                    // recent load, so a new association is fetched on the next Load.
                    LastRefreshTime = DateTime.MinValue;
                }
            }
        }

        #region --- ReflectedProperties ---
        public ObservableRangeCollection<DefaultTwoRowDisplayModel> EventHistoryDisplayList { get; set; }
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        #endregion


        /// <summary>
        /// LoadDataInternalAsync catches its own exceptions, so both flags are restored after the
        /// await even when the fetch fails.
        /// </summary>
        private async Task LoadDataAsync(int secondsToRefresh)
        {
            LoadCompleted = false;
            IsBusy = true;
            await LoadDataInternalAsync(secondsToRefresh);
            LoadCompleted = true;
            IsBusy = false;
        }

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            // Returns without touching the list while the last successful load is inside the
            // window; LastRefreshTime only advances on success, so a failed load is tried again
            // next time.
            if (!NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh)))
                return;

            try
            {
                List<EventHistoryItem> eventHistoryList = await _projectClientService.GetProjectFeatureEventHistoryListAsync(_associationId, _associationType);
                // ReplaceRange swaps the whole list at once; an empty response leaves an empty
                // list rather than the old rows.
                EventHistoryDisplayList.ReplaceRange(eventHistoryList.Select(x => new DefaultTwoRowDisplayModel { PrimaryText = x.Message, SecondaryText = x.EventDateDisplay, ItemId = x.EventId }));
                ShowErrorScreen = false;
                LastRefreshTime = DateTime.UtcNow;
            }
            catch (Exception e)
            {
                // On failure the previous rows stay on screen and LastRefreshTime keeps its
                // earlier value.
                ErrorHappened(e);
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy property.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
    }
}
