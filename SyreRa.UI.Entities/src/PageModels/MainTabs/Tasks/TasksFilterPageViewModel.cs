/*
 * Builds the task filter page as two groups of selectable items, due date and assignee, and saves
 * the user's choice in each group. TransferredData supplies the filters saved earlier, and these
 * must be set before Load so the matching items start selected. Load gets assignees from the tasks
 * service only when no list is held or the refresh interval has passed. It then sorts the list and
 * puts the current user as "Me" first and "All or None" second before rebuilding both groups.
 * Tapping an item through PersistTaskFilter replaces the stored value for that group and moves the
 * highlight within that group only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Tasks;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Tasks;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Tasks
{
    public class TasksFilterPageViewModel : NavigatingViewModel, ITasksFilterPageViewModel
    {
        /// <summary>
        /// The group names serve both as display headers and as the keys that
        /// PersistTaskFilterAsync and UpdateSelectedFilterItem switch and search on.
        /// </summary>
        private const string AssigneeFilterGroupName = "Assignee";
        private const string DueDateFilterGroupName = "Due Date";
        private IPersistedDataWrapper _persistedDataHelper;


        private SyreRa.Core.Entities.Responses.Tasks.TaskAssigneeFilterItem _persistedTaskAssigneeFilter;
        private TaskItemDueDateFilterType _persistedTaskDueDateFilter;
        /// <summary>
        /// Holds the raw assignee list after it has been shaped for display; PersistTaskFilterAsync
        /// looks in it to find the object to save for an assignee choice.
        /// </summary>
        private List<SyreRa.Core.Entities.Responses.Tasks.TaskAssigneeFilterItem> _taskAssigneeList;
        private ITasksService _tasksService;
        private IMapper _mapper;

        public TasksFilterPageViewModel(ITasksService tasksService, IPersistedDataWrapper persistedDataHelper,
            IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper, IMapper mapper) : base(analyticsService, dialogService, userDataHelper,
            navigationHelper)
        {
            _mapper = mapper;
            _tasksService = tasksService;
            _persistedDataHelper = persistedDataHelper;

            TaskItemsFilterDisplayList = new ObservableRangeCollection<Grouping<string, SyreRa.Components.DisplayModels.SelectableItemDisplayModel>>();

            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            PersistTaskFilter = BaseCommand.FromTask(async (filterItem) =>
                await PersistTaskFilterAsync((SyreRa.Components.DisplayModels.SelectableItemDisplayModel) filterItem));
        }


        public override object TransferredData
        {
            set
            {
                if (value is TaskFilterItemDataTransfer dataTransfer)
                {
                    _persistedTaskDueDateFilter = dataTransfer.DueDateFilterType;
                    _persistedTaskAssigneeFilter = dataTransfer.AssigneeFilter;
                }
            }
        }

        public ICommand PersistTaskFilter { get; }

        public ObservableRangeCollection<Grouping<string, SyreRa.Components.DisplayModels.SelectableItemDisplayModel>> TaskItemsFilterDisplayList { get; set; }

        protected override Task ClearModelData()
        {
            // The list is emptied but not set to null, so whether the next Load fetches again
            // depends on the refresh-time check alone.
            _taskAssigneeList?.Clear();
            ShowErrorScreen = false;
            TaskItemsFilterDisplayList.Clear();
            return Task.CompletedTask;
        }

        private async Task LoadDataAsync()
        {
            // Any exception is caught inside LoadDataInternalAsync, so both flags are always reset
            // after the call.
            LoadCompleted = false;
            IsBusy = true;
            await LoadDataInternalAsync(300);
            LoadCompleted = true;
            IsBusy = false;
        }

        /// <summary>
        /// The parameter is read as seconds; Load passes 300, so the data is fetched again at most
        /// once every five minutes unless the list is null.
        /// </summary>
        private async Task LoadDataInternalAsync(int secondsBetweenLoads)
        {
            try
            {
                if (_taskAssigneeList.IsNull() || NeedsToRefresh(TimeSpan.FromSeconds(secondsBetweenLoads)))
                {
                    // The list must be formatted before the groups are built because the assignee
                    // group is created straight from _taskAssigneeList.
                    _taskAssigneeList = await _tasksService.GetTaskAssigneeFilterItems();
                    await FormatTaskAssigneeResponseForDisplay();

                    TaskItemsFilterDisplayList.Clear();

                    // The due date group is always added first and the assignee group second, so
                    // that is the order of the sections on screen.
                    TaskItemsFilterDisplayList.Add(new Grouping<string, SyreRa.Components.DisplayModels.SelectableItemDisplayModel>(DueDateFilterGroupName, await GetDueDateFilterItemsForDisplay()));
                    TaskItemsFilterDisplayList.Add(new Grouping<string, SyreRa.Components.DisplayModels.SelectableItemDisplayModel>(AssigneeFilterGroupName, await GetAssigneeFilterItemsForDisplay(_taskAssigneeList)));

                    // LastRefreshTime is set only after a successful build, so a failed load does
                    // not restart the refresh interval.
                    LastRefreshTime = DateTime.UtcNow;
                }
            }
            catch (Exception e)
            {
                // Setting the list to null makes the next Load try the service again whatever the
                // refresh time.
                _taskAssigneeList = null;
                ErrorHappened(e);
            }
            finally
            {
                await Task.CompletedTask;
            }
        }

        /// <summary>
        /// For example, [Zed(5), Ann(7), Bob(3)] with current user id 3 is sorted to Ann, Bob, Zed,
        /// loses Bob, then gains Me(3) at index 0 and All or None(-1) at index 1, giving Me, All or
        /// None, Ann, Zed.
        /// </summary>
        private async Task FormatTaskAssigneeResponseForDisplay()
        {
            _taskAssigneeList = _taskAssigneeList.OrderBy(assignee => assignee.ItemText).ToList();
            _taskAssigneeList.RemoveAll(assignee => assignee.ItemId == UserData.UserId); // remove the user because we'll add it with a specific text below "Me" at the top
            // "Me" is given the Contractor user type whatever type the removed entry had.
            _taskAssigneeList.Insert(0, new SyreRa.Core.Entities.Responses.Tasks.TaskAssigneeFilterItem()
            {
                ItemId = UserData.UserId, 
                ItemText = "Me",
                AssigneeUserType = UserType.Contractor
            });
            _taskAssigneeList.Insert(1, new SyreRa.Core.Entities.Responses.Tasks.TaskAssigneeFilterItem()
            {ItemId = -1, ItemText = "All or None"});
            await Task.CompletedTask;
        }


        private async Task<List<SyreRa.Components.DisplayModels.SelectableItemDisplayModel>> GetAssigneeFilterItemsForDisplay(
            List<SyreRa.Core.Entities.Responses.Tasks.TaskAssigneeFilterItem> assigneeList)
        {
            await Task.Delay(0);
            // An item starts selected only when its ItemId matches the ItemId of the assignee
            // filter passed in through TransferredData.
            var assigneeListToReturn = assigneeList.Select(assignee => assignee.ConvertToDisplayModel(_mapper, AssigneeFilterGroupName,
                assignee.ItemId == _persistedTaskAssigneeFilter.ItemId)).ToList();

            return assigneeListToReturn;
        }

        private async Task<List<SyreRa.Components.DisplayModels.SelectableItemDisplayModel>> GetDueDateFilterItemsForDisplay()
        {
            await Task.Delay(0);
            var overdueString = TranslateExtension.GetValue("Overdue");
            var todayString = TranslateExtension.GetValue("Today");
            var tomorrowString = TranslateExtension.GetValue("Tomorrow");
            var nextString = TranslateExtension.GetValue("Next");
            var daysString = TranslateExtension.GetValue("Days");


            // Each of the eight labels is built from translated words; for example, NextSevenDays
            // joins the "Next" text, " 7 " and the "Days" text.
            var dueDateFilterList = new List<SyreRa.Components.DisplayModels.SelectableItemDisplayModel>
            {
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                {TypeId = (int) TaskItemDueDateFilterType.OverdueAndToday, Description = overdueString + " & " + todayString, GroupName = DueDateFilterGroupName},
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                {TypeId = (int) TaskItemDueDateFilterType.Overdue, Description = overdueString, GroupName = DueDateFilterGroupName},
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                    {TypeId = (int) TaskItemDueDateFilterType.Today, Description = todayString, GroupName = DueDateFilterGroupName},
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                    {TypeId = (int) TaskItemDueDateFilterType.Tomorrow, Description = tomorrowString, GroupName = DueDateFilterGroupName},
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                {
                    TypeId = (int) TaskItemDueDateFilterType.NextSevenDays, Description = nextString + " 7 " + daysString, GroupName = DueDateFilterGroupName
                },
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                {TypeId = (int) TaskItemDueDateFilterType.OverdueAndNextSevenDays, Description = overdueString + " & " + nextString + " 7 " + daysString, GroupName = DueDateFilterGroupName},
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                {
                    TypeId = (int) TaskItemDueDateFilterType.NextNinetyDays, Description = nextString + " 90 " + daysString, GroupName = DueDateFilterGroupName
                },
                new SyreRa.Components.DisplayModels.SelectableItemDisplayModel
                {TypeId = (int) TaskItemDueDateFilterType.OverdueAndNextNinetyDays, Description = overdueString + " & " + nextString + " 90 " + daysString, GroupName = DueDateFilterGroupName}
            };


            // The saved due date filter is compared as an int against TypeId; if no entry matches,
            // no item in the group starts selected.
            var currentPersistedDueDateFilter = dueDateFilterList.FirstOrDefault(dueDateFilterItem =>
                dueDateFilterItem.TypeId == (int) _persistedTaskDueDateFilter);
            if (currentPersistedDueDateFilter != null)
                currentPersistedDueDateFilter.IsSelected = true; // update the UI state to reflect the last saved setting

            return dueDateFilterList;
        }

        private async Task PersistTaskFilterAsync(SyreRa.Components.DisplayModels.SelectableItemDisplayModel filterItem)
        {
            // The old value is removed before the new one is stored, so each group keeps only one
            // saved choice.
            switch (filterItem.GroupName)
            {
                case DueDateFilterGroupName:
                    _persistedDataHelper.RemoveValue("TaskDueDateFilterV2");
                    // The due date choice is stored as the display item itself.
                    _persistedDataHelper.PersistObject<SyreRa.Components.DisplayModels.SelectableItemDisplayModel>("TaskDueDateFilterV2", filterItem);
                    break;
                case AssigneeFilterGroupName:
                    _persistedDataHelper.RemoveValue("TaskAssigneeFilter");
                    // The assignee choice is stored as the matching service item, found by
                    // comparing ItemId with the display item's TypeId; if none matches, null is
                    // stored.
                    _persistedDataHelper.PersistObject<SyreRa.Core.Entities.Responses.Tasks.TaskAssigneeFilterItem>("TaskAssigneeFilter",
                        _taskAssigneeList.FirstOrDefault(assignee => assignee.ItemId == filterItem.TypeId));
                    break;
            }

            await UpdateSelectedFilterItem(filterItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Finds the tapped item's group by its key and selects only items with the same TypeId, so
        /// the other group keeps its highlight.
        /// </summary>
        private async Task UpdateSelectedFilterItem(SyreRa.Components.DisplayModels.SelectableItemDisplayModel selectedFilterItem)
        {
            // ToList copies only the group's list of references, so the IsSelected changes reach
            // the items that the UI shows.
            var selectedFilterTypeList = TaskItemsFilterDisplayList.FirstOrDefault(filterList => filterList.Key == selectedFilterItem.GroupName)?.ToList();
            if (selectedFilterTypeList != null)
            {
                foreach (var filterItem in selectedFilterTypeList)
                {
                    filterItem.IsSelected = filterItem.TypeId == selectedFilterItem.TypeId; // either unhighlight it or highlight it in the UI
                }
            }

            await Task.CompletedTask;
        }


        /// <summary>
        /// Forwards the interface's IsBusy to the base property so both refer to the same flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => base.IsBusy;
            set => base.IsBusy = value;
        }

    }
}
