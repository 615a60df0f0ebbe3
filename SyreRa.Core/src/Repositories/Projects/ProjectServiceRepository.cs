/*
 * Fetches project data as raw strings from the project client service and routes each request
 * through the data storage service, which receives the two flags that select between stored
 * content and a service call. Each public method builds a DocumentBase from a document id, a
 * retrieval delegate and a document key, passes it to Retrieve, and deserializes the returned
 * RawContent into the requested type with the base class helper. The private Internal methods
 * serve as those delegates: each calls one service method and turns a null string into an empty
 * string. The delegates run only if and when the storage service invokes them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Authorization;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Overview;

namespace SyreRa.Core.Repositories.Projects
{
    public class ProjectServiceRepository : BaseServiceRepository, IProjectServiceRepository
    {
        readonly IDataStorageServices _dataStorageServices;
        readonly IProjectClientService _projectClientService;
        public ProjectServiceRepository(IProjectClientService service, IDataStorageServices dataStorageServices)
        {
            _projectClientService = service;
            _dataStorageServices = dataStorageServices;
        }

        public async Task<List<ProjectBasicInfo>> GetProjectsForUser(int projectGroupIdToFilter, List<ProjectStatus> projectStatusFilters, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // The lambda captures the group id and status filters, so whenever storage invokes it
            // the service receives the values from this call; the document id is a fixed constant
            // rather than one built from the arguments.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.ContractorProjectListDocumentId,
                RetrievalTask = async () => await GetProjectsForUserInternal(projectGroupIdToFilter, projectStatusFilters),
                DocumentKey = "ProjectList"
            };
            // Retrieve receives both flags unchanged, and only its RawContent is used; the result
            // is deserialized into the project list.
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<List<ProjectBasicInfo>>(result.RawContent);
        }

        public async Task<List<ProjectStatusInfo>> GetProjectsForUserTotalsCount(List<int> projectIds, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // Shares its document id with GetProjectsForUser but uses a different document key,
            // "ProjectStatusCount" instead of "ProjectList".
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.ContractorProjectListDocumentId,
                RetrievalTask = async () => await GetProjectsForUserTotalsCountInternal(projectIds),
                DocumentKey = "ProjectStatusCount"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<List<ProjectStatusInfo>>(result.RawContent);
        }

        public async Task<List<ProjectBasicInfo>> GetProjectsWithContractor(List<ProjectStatus> projectStatusFilters, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // Uses the non-contractor list id, separate from the contractor id shared by the two
            // methods above.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.NonContractorProjectListDocumentId,
                RetrievalTask = async () => await GetProjectsWithContractorInternal(projectStatusFilters),
                DocumentKey = "ProjectListByContractor"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<List<ProjectBasicInfo>>(result.RawContent);
        }

        public async Task<ProjectClientPermissions> GetClientPermissionsForProjectAsync(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // The document id is derived from projectId by the constants helper, so each project's
            // permissions are held under their own id; the methods below follow the same
            // per-project pattern.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.GetProjectClientPermissionsDocumentId(projectId),
                RetrievalTask = async () => await GetClientPermissionsForProjectAsyncInternal(projectId),
                DocumentKey = "ProjectClientPermissions"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ProjectClientPermissions>(result.RawContent);
        }

        public async Task<ProjectCountInfo> GetProjectCountInfo(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // The status indicator counts get their own per-project id, distinct from the overview
            // and info documents.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.GetProjectStatusIndicatorCountDocumentId(projectId),
                RetrievalTask = async () => await GetProjectCountInfoInternal(projectId),
                DocumentKey = "ProjectOverviewStatusIndicatorCountInfo"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ProjectCountInfo>(result.RawContent);
        }

        public async Task<ProjectOverview> GetProjectOverview(int projectId, int contractorId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // The delegate passes both projectId and contractorId to the service.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.GetProjectOverviewDocumentId(projectId),
                RetrievalTask = async () => await GetProjectOverviewInternal(projectId, contractorId),
                DocumentKey = "ProjectOverview"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ProjectOverview>(result.RawContent);
        }

        public async Task<ProjectMilestonesInfo> GetProjectMilestoneTasks(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // The milestone tasks for a project get their own per-project document id.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.GetProjectMilestonesDocumentId(projectId),
                RetrievalTask = async () => await GetProjectMilestoneTasksInternal(projectId),
                DocumentKey = "ProjectMileStones"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ProjectMilestonesInfo>(result.RawContent);
        }

        public async Task<ProjectInfo> GetProjectInfo(int projectId, bool shouldFetchFromService, bool shouldReturnLocalDataFirst)
        {
            // Project info likewise gets its own per-project document id and key.
            var baseDocument = new DocumentBase
            {
                DocumentId = ProjectServiceRepoConstants.GetProjectInfoDocumentId(projectId),
                RetrievalTask = async () => await GetProjectInfoInternal(projectId),
                DocumentKey = "ProjectInfo"
            };
            var result = await _dataStorageServices.Retrieve(baseDocument, shouldFetchFromService, shouldReturnLocalDataFirst);
            return DeserializeRawContent<ProjectInfo>(result.RawContent);
        }

        /// <summary>
        /// Calls the V2 list endpoint and hands storage the raw string; a null response becomes
        /// string.Empty, so storage always receives a non-null string.
        /// </summary>
        async Task<string> GetProjectsForUserInternal(int projectGroupIdToFilter, List<ProjectStatus> projectStatusFilters)
        {
            var projects = await _projectClientService.GetProjectsForUserV2(projectGroupIdToFilter, projectStatusFilters);
            return projects.IsNull() ? string.Empty : projects;
        }

        /// <summary>
        /// Passes the id list to the service unchanged and applies the same null-to-empty rule.
        /// </summary>
        async Task<string> GetProjectsForUserTotalsCountInternal(List<int> projectIds)
        {
            var projectCount = await _projectClientService.GetProjectsForUserTotalsCountV2(projectIds);
            return projectCount.IsNull() ? string.Empty : projectCount;
        }

        /// <summary>
        /// Filters by status only; unlike GetProjectsForUserInternal, no group id is sent.
        /// </summary>
        async Task<string> GetProjectsWithContractorInternal(List<ProjectStatus> projectStatusFilters)
        {
            var projects = await _projectClientService.GetProjectsWithContractorV2(projectStatusFilters);
            return projects.IsNull() ? string.Empty : projects;
        }

        /// <summary>
        /// Returns the permissions as raw text; deserialization happens in the public method.
        /// </summary>
        async Task<string> GetClientPermissionsForProjectAsyncInternal(int projectId)
        {
            var clientPermissions = await _projectClientService.GetClientPermissionsForProjectAsyncV2(projectId);
            return clientPermissions.IsNull() ? string.Empty : clientPermissions;
        }

        /// <summary>
        /// Same null-to-empty rule for the count string.
        /// </summary>
        async Task<string> GetProjectCountInfoInternal(int projectId)
        {
            var projectStatusIndicatorCount = await _projectClientService.GetProjectCountInfoV2(projectId);
            return projectStatusIndicatorCount.IsNull() ? string.Empty : projectStatusIndicatorCount;
        }

        /// <summary>
        /// Forwards both ids to the overview endpoint.
        /// </summary>
        async Task<string> GetProjectOverviewInternal(int projectId, int contractorId)
        {
            var projectOverview = await _projectClientService.GetProjectOverview(projectId, contractorId);
            return projectOverview.IsNull() ? string.Empty : projectOverview;
        }

        /// <summary>
        /// Same null-to-empty rule for the milestone text.
        /// </summary>
        async Task<string> GetProjectMilestoneTasksInternal(int projectId)
        {
            var projectMileStones = await _projectClientService.GetProjectMilestoneTasks(projectId);
            return projectMileStones.IsNull() ? string.Empty : projectMileStones;
        }

        /// <summary>
        /// Same null-to-empty rule for the project info text.
        /// </summary>
        async Task<string> GetProjectInfoInternal(int projectId)
        {
            var projectInfo = await _projectClientService.GetProjectInfo(projectId);
            return projectInfo.IsNull() ? string.Empty : projectInfo;
        }
    }
}
