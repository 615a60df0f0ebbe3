/*
 * Declares uploading a batch of media attachments and reading a project's photos by label, one
 * page at a time using pageNumber and pageSize. It also reads the project's active photo labels.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using SyreRa.Core.Entities.Requests.Projects.Shared;
using SyreRa.Core.Entities.Responses.Projects.Photos;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IFilesService
    {
        Task<MediaAttachmentListResponse> UploadMediaFiles(List<MediaAttachmentRequest> mediaAttachments);
        Task<PhotoListResponse> FetchPhotos(int projectId, int labelOid, int pageNumber, int pageSize);
        Task<PhotoLabelsResponse> FetchActivePhotoLabels(int projectOid);
    }
}
