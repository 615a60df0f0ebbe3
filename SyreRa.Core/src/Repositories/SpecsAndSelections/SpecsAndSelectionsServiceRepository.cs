/*
 * Keeps one project's spec and selection category list in memory and returns it again while it
 * belongs to the requested project and NeedsToRefresh reports it is still fresh. Otherwise the
 * service is queried and the held entry is replaced with the new list, stamped with the current
 * UTC time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories.SpecsAndSelections;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using Xamarin.Essentials;

namespace SyreRa.Core.Repositories.SpecsAndSelections
{
    public class SpecsAndSelectionsServiceRepository : BaseServiceRepository, ISpecsAndSelectionsServiceRepository
    {
        /// <summary>
        /// Holds one entry with no initializer, so it stays null until the first fetch.
        /// </summary>
        ProjectSpecsAndSelectionsCategoryList _categoryList;
        readonly ISpecsAndSelectionsService _specsAndSelectionsService;
        public SpecsAndSelectionsServiceRepository(ISpecsAndSelectionsService specsAndSelectionsService)
        {
            _specsAndSelectionsService = specsAndSelectionsService;
        }

        public async Task<List<SpecAndSelectionCategory>> GetProjectSpecsAndSelectionCategories(int projectId, int secondsToRefresh)
        {
            // The && operators evaluate left to right and stop early, so a null _categoryList is
            // caught before LastRefreshTime or ProjectId is read; switching projects, from 5 to 8
            // for example, forces a fetch.
            if ((_categoryList is not null && NeedsToRefresh(_categoryList.LastRefreshTime, secondsToRefresh) is false) && _categoryList.ProjectId == projectId)
            {
                return _categoryList.Result;
            }

            var repository = await BuildProjectSpecsAndSelectionCategoryRepositoryObject(projectId);
            _categoryList = repository;
            return repository.Result;
        }

        async Task<ProjectSpecsAndSelectionsCategoryList> BuildProjectSpecsAndSelectionCategoryRepositoryObject(int projectId)
        {
            var categoryListResponse = await _specsAndSelectionsService.GetProjectSpecsAndSelectionCategories(projectId);
            // The UTC timestamp is what NeedsToRefresh later compares against the caller's window.
            return new ProjectSpecsAndSelectionsCategoryList { ProjectId = projectId, Result = categoryListResponse, LastRefreshTime = DateTime.UtcNow };
        }
    }
}
