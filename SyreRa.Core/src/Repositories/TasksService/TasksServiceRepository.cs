/*
 * Keeps a small in-memory cache of schedule task item lists, keyed by project id and due date
 * filter, in front of the tasks service. A lookup returns the cached result while it is fresh,
 * refetches and overwrites it in place once NeedsToRefresh reports it stale, and otherwise fetches
 * a new entry through BuildRepositoryObject and appends it. ResetData empties the cache without
 * discarding the list itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories.TasksService;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Repositories.TasksService;

namespace SyreRa.Core.Repositories.TasksService
{
    public class TasksServiceRepository : BaseServiceRepository, ITasksServiceRepository
    {
        #region Properties

        private readonly ITasksService _tasksService;

        #endregion

        #region Constructor

        public TasksServiceRepository(ITasksService tasksService)
        {
            _tasksService = tasksService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Null until the first call creates it; entries stay in insertion order, which is what
        /// eviction relies on.
        /// </summary>
        private List<GetScheduleTaskItemsList> ScheduleTaskResponseRepositoryList { get; set; }

        public async Task<ScheduleTaskItemsListResponse> GetScheduleTaskItemsList(int projectId,
            TaskItemDueDateFilterType dueDateFilter, int secondsToRefresh)
        {
            GetScheduleTaskItemsList repository;

            if (ScheduleTaskResponseRepositoryList.IsNull())
            {
                repository = await BuildRepositoryObject(projectId, dueDateFilter);

                ScheduleTaskResponseRepositoryList = new List<GetScheduleTaskItemsList>();

                ScheduleTaskResponseRepositoryList.Add(repository);

                return repository.Result;
            }

            foreach (var existingRepository in ScheduleTaskResponseRepositoryList)
            {
                // A match needs both the project and the filter to be equal, so one project viewed
                // with two filters occupies two entries.
                if (existingRepository.ProjectId == projectId && existingRepository.DueDateFilterType == dueDateFilter)
                {
                    // A refresh replaces Result and the timestamp but keeps the entry's position,
                    // so refreshing does not protect it from eviction.
                    if (NeedsToRefresh(existingRepository.LastRefreshTime, secondsToRefresh))
                    {
                        var scheduleTaskResult = await _tasksService.GetScheduleTaskItemsList(projectId, dueDateFilter);

                        existingRepository.Result = scheduleTaskResult;
                        existingRepository.LastRefreshTime = DateTime.UtcNow;
                    }

                    return existingRepository.Result;
                }
            }

            repository = await BuildRepositoryObject(projectId, dueDateFilter);

            ScheduleTaskResponseRepositoryList.Add(repository);

            // Eviction drops the oldest insert: with two entries held, adding a third makes the
            // count 3 and removes index 0, leaving two.
            if (ScheduleTaskResponseRepositoryList.Count == 3)
                ScheduleTaskResponseRepositoryList.RemoveAt(0);

            return repository.Result;
        }

        public void ResetData()
        {
            // Clearing instead of nulling means the next call skips the creation branch and adds
            // its entry after the loop finds no match.
            ScheduleTaskResponseRepositoryList?.Clear();
        }

        #endregion

        #region Private Methods

        private async Task<GetScheduleTaskItemsList> BuildRepositoryObject(int projectId,
            TaskItemDueDateFilterType dueDateFilterType)
        {
            // LastRefreshTime is taken in UTC after the service call returns, the same way the
            // refresh path stamps it.
            var scheduleTaskResult = await _tasksService.GetScheduleTaskItemsList(projectId, dueDateFilterType);

            return new GetScheduleTaskItemsList
            {
                DueDateFilterType = dueDateFilterType,
                LastRefreshTime = DateTime.UtcNow,
                ProjectId = projectId,
                Result = scheduleTaskResult
            };
        }

        #endregion
    }
}
