/*
 * Keeps a small in-memory list of media upload settings keyed by project id and media association
 * type. GetUserMediaUploadSettingsForProjectAsync searches the list and returns a match, first
 * refreshing it in place when NeedsToRefresh says its age exceeds the window. Without a match it
 * builds a new entry through BuildRepositoryObject, appends it and drops the oldest entry once
 * more than three are held. Callers receive the stored object itself, so a later refresh also
 * changes instances handed out earlier.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Enums;
using System.Linq;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Repositories.Projects
{
    public class ProjectClientServiceRepository : BaseServiceRepository, IProjectClientServiceRepository
    {
        readonly IProjectClientService _projectsService;
        /// <summary>
        /// Entries are kept in insertion order, so index 0 is the oldest added entry and the first
        /// to be evicted.
        /// </summary>
        List<MediaSupportedExtensionResponse> _supportedMediaRepositoryList = new List<MediaSupportedExtensionResponse>();

        public ProjectClientServiceRepository(IProjectClientService projectsService)
        {
            _projectsService = projectsService;
        }

        public async Task<MediaSupportedExtensionResponse> GetUserMediaUploadSettingsForProjectAsync(int projectId, MediaAssociationType fileType, int secondsToRefresh)
        {
            // The empty-list path adds the first entry without the size check, which one entry
            // cannot exceed.
            if (_supportedMediaRepositoryList.Any() is not true)
            {
                var firstTimeRepository = await BuildRepositoryObject(projectId, fileType);
                _supportedMediaRepositoryList.Add(firstTimeRepository);
                return firstTimeRepository;
            }

            foreach (var existingRepository in _supportedMediaRepositoryList)
            {
                // Both the project id and the file type must match; the same project with another
                // media type gets a separate entry.
                if (existingRepository.ProjectId == projectId && existingRepository.MediaAssociationType == fileType)
                {
                    // A refresh overwrites the fields of the existing object rather than replacing
                    // it, so its list position is unchanged and eviction stays based on when it
                    // was first added, not on last use.
                    if (NeedsToRefresh(existingRepository.LastRefreshTime, secondsToRefresh))
                    {
                        var mediaUploadSettings = await _projectsService.GetUserMediaUploadSettingsForProjectAsync(projectId, fileType);
                        existingRepository.SupportedMediaExtensions = mediaUploadSettings.SupportedMediaExtensions;
                        existingRepository.HasPhotosWithLabels = mediaUploadSettings.HasPhotosWithLabels;
                        existingRepository.MediaLabelsList = mediaUploadSettings.MediaLabelsList;
                        existingRepository.MediaVisibilityUserSettings = mediaUploadSettings.MediaVisibilityUserSettings;
                        existingRepository.LastRefreshTime = DateTime.UtcNow;
                    }

                    return existingRepository;
                }
            }

            var repositoryObject = await BuildRepositoryObject(projectId, fileType);
            
            _supportedMediaRepositoryList.Add(repositoryObject);

            // Example: holding A, B, C and adding D gives a count of 4, so A at index 0 is
            // removed, leaving B, C, D; one removal per call is enough because each call adds at
            // most one entry.
            if (_supportedMediaRepositoryList.Count > 3)
                _supportedMediaRepositoryList.RemoveAt(0);

            return repositoryObject;
        }

        /// <summary>
        /// Copies the service result into a new object tagged with the project id, media type and a
        /// UTC timestamp that later refresh checks compare against.
        /// </summary>
        async Task<MediaSupportedExtensionResponse> BuildRepositoryObject(int projectId, MediaAssociationType fileType)
        {
            var permissionResult = await _projectsService.GetUserMediaUploadSettingsForProjectAsync(projectId, fileType);
            var repositoryToReturn = new MediaSupportedExtensionResponse
            {
                HasPhotosWithLabels = permissionResult.HasPhotosWithLabels, 
                MediaLabelsList = permissionResult.MediaLabelsList, 
                MediaVisibilityUserSettings = permissionResult.MediaVisibilityUserSettings, 
                SupportedMediaExtensions = permissionResult.SupportedMediaExtensions, 
                ProjectId = projectId, 
                MediaAssociationType = fileType, 
                LastRefreshTime = DateTime.UtcNow
            };

            return repositoryToReturn;
        }
    }
}
