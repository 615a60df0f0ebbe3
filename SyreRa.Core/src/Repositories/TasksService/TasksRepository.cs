/*
 * Serves the schedule-update permission and the schedule task items list for a project through the
 * data storage service rather than calling the tasks service directly. Each public method wraps a
 * retrieval delegate in a DocumentBase whose id is built from the project (and the due date
 * filter), hands it to Retrieve with the caller's two flags, and deserializes the returned
 * RawContent to the expected type. The private methods are those delegates: they call the tasks
 * service and turn its answer into the string that storage keeps.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories.TasksService;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Projects.Schedule;
using SyreRa.Core.Repositories.TasksService;

namespace SyreRa.Core.Repositories.TasksService
{
    public class TasksRepository : BaseServiceRepository, ITasksRepository
    {
        #region Properties

        private readonly ITasksService _tasksService;
        private readonly IDataStorageServices _dataStorageServices;

        #endregion

        #region Constructor

        public TasksRepository(ITasksService tasksService,
            IDataStorageServices dataStorageServices)
        {
            _tasksService = tasksService;
            _dataStorageServices = dataStorageServices;
        }

        #endregion

        #region Public Methods

        public async Task<bool> GetCanUpdateSchedulePermission(int projectId, bool shouldFetchFromService,
            bool shouldReturnLocalDataFirst)
        {
            // The DocumentId varies per project, so each project's permission is a separate stored
            // document, while DocumentKey is the same for all projects.
            var baseDocument = new DocumentBase
            {
                DocumentId = TasksRepositoryConstants.GetCanUpdateSchedulePermission(projectId),
                RetrievalTask = async () => await GetCanUpdateSchedulePermissionForInternal(projectId),
                DocumentKey = "CanUpdateSchedulePermission"
            };

            // Both flags are passed through unchanged; whether RetrievalTask actually runs is left
            // to Retrieve.
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService,
                shouldReturnLocalDataFirst);

            return DeserializeRawContent<bool>(result.RawContent);
        }

        public async Task<ScheduleTaskItemsListResponse> GetScheduleTaskItemsList(int projectId,
            TaskItemDueDateFilterType dueDateFilter, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // The id includes the due date filter as well as the project, so each filter of one
            // project is stored as its own document.
            var baseDocument = new DocumentBase
            {
                DocumentId = TasksRepositoryConstants.GetScheduleTaskItemsList(projectId, dueDateFilter),
                RetrievalTask = async () => await GetScheduleTaskItemsListForInternal(projectId, dueDateFilter),
                DocumentKey = "ScheduleTaskItemsList"
            };

            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService,
                shouldReturnLocalDataFirst);

            return DeserializeRawContent<ScheduleTaskItemsListResponse>(result.RawContent);
        }

        #endregion

        #region Private Methods

        private async Task<string> GetCanUpdateSchedulePermissionForInternal(int projectId)
        {
            var canUpdateSchedulePermission = await _tasksService.GetCanUpdateSchedulePermission(projectId);

            // The bool becomes its ToString text so it can be kept as raw content like the other
            // documents.
            return canUpdateSchedulePermission.ToString();
        }

        private async Task<string> GetScheduleTaskItemsListForInternal(int projectId,
            TaskItemDueDateFilterType dueDateFilter)
        {
            var scheduleTaskItemsList =
                await _tasksService.GetScheduleTaskItemsListInString(projectId, dueDateFilter);

            // A null reply from the service becomes an empty string, so this delegate never hands
            // null back to storage.
            return scheduleTaskItemsList.IsNull()
                ? string.Empty
                : scheduleTaskItemsList;
        }

        #endregion
    }
}
