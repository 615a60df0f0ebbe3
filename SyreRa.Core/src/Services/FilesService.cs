/*
 * Handles project media: uploading attachments and paging through photos and photo labels. Each
 * method fills a request from the helper's GetBaseRequest with its arguments and posts it to a
 * route under ControllerName. Uploads use the helper's maximum-timeout send, while the two fetches
 * use the normal SendRequest.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects.Photos;
using SyreRa.Core.Entities.Requests.Projects.Shared;
using SyreRa.Core.Entities.Responses.Projects.Photos;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Core.Services
{
    public class FilesService : ServiceBase, IFilesService
    {
        private readonly IHttpHelper _httpHelper;
        /// <summary>
        /// The route segment is "FilesService", and the upload action is UploadFiles, not the
        /// method's own name.
        /// </summary>
        protected override string ControllerName => "FilesService";

        public FilesService(IHttpHelper httpHelper) => _httpHelper = httpHelper;
        
        public async Task<MediaAttachmentListResponse> UploadMediaFiles(List<MediaAttachmentRequest> mediaAttachments)
        {
            MediaAttachmentListRequest request = _httpHelper.GetBaseRequest<MediaAttachmentListRequest>();
            request.MediaAttachmentList = mediaAttachments;

            // Uses SendRequestWithMaxTimeOut instead of SendRequest, because the whole attachment
            // list travels in this one call.
            return await _httpHelper
                .SendRequestWithMaxTimeOut<MediaAttachmentListResponse, MediaAttachmentListRequest>(request,
                    $"{ControllerName}/UploadFiles");
        }
        
        public async Task<PhotoListResponse> FetchPhotos(int projectId, int labelOid, int pageNumber, int pageSize)
        {
            // Paging values are passed through unchecked. For example, pageNumber 2 with pageSize
            // 20 is sent exactly as those numbers; whether pages start at 0 or 1 is not decided
            // here.
            PhotoListRequest request = _httpHelper.GetBaseRequest<PhotoListRequest>();
            request.ProjectId = projectId;
            request.LabelOid = labelOid;
            request.PageNumber = pageNumber;
            request.PageSize = pageSize;
            
            return await _httpHelper
                .SendRequest<PhotoListResponse, PhotoListRequest>(request, $"{ControllerName}/FetchPhotos");
        }
        
        public async Task<PhotoLabelsResponse> FetchActivePhotoLabels(int projectOid)
        {
            PhotoLabelsRequest request = _httpHelper.GetBaseRequest<PhotoLabelsRequest>();
            // The label lookup is keyed by the project's Oid.
            request.ProjectOid = projectOid;
            
            return await _httpHelper
                .SendRequest<PhotoLabelsResponse, PhotoLabelsRequest>(request,
                    $"{ControllerName}/FetchActivePhotoLabels");
        }
    }
}
