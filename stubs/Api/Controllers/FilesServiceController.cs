// Stand-in for the back-end server's FilesService controller: uploads, project photos by label
// and the photo labels; also the file store that other controllers attach files to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Requests.Projects.Photos;
using SyreRa.Core.Entities.Requests.Projects.Shared;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.Photos;
using SyreRa.Core.Entities.Responses.Projects.Shared;

namespace SyreRa.Api.Controllers
{
    /// <summary>
    /// Routes of FilesService/. Files are kept in "files" in the wire shape of FileAttachment
    /// (UserFileOId, FileAttachmentName, IsPhoto, MobileLabelDtoList …) with ProjectId,
    /// AssociationId and UserOId; photos are the files with IsPhoto.
    /// </summary>
    public static class FilesServiceController
    {
        const string F = "FilesService/";
        static readonly string[] PhotoExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".heic", ".bmp" };

        /// <summary>
        /// Maps the controller's routes.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.Post<PhotoLabelsRequest>(F + "FetchActivePhotoLabels", (r, c) =>
            {
                c.Project(r.ProjectOid);
                List<int> used = Photos(c, r.ProjectOid).SelectMany(p => (p["MobileLabelDtoList"] as JArray ?? new JArray()).Select(l => Store.Int((JObject)l, "LabelOId"))).Distinct().ToList();
                return new PhotoLabelsResponse { Labels = Labels(c).Where(l => used.Contains(l.LabelOId)).ToList() };
            });

            app.Post<PhotoListRequest>(F + "FetchPhotos", (r, c) =>
            {
                c.Project(r.ProjectId);
                List<JObject> photos = Photos(c, r.ProjectId).Where(p => r.LabelOid <= 0
                    || (p["MobileLabelDtoList"] as JArray ?? new JArray()).Any(l => Store.Int((JObject)l, "LabelOId") == r.LabelOid)).ToList();
                int size = r.PageSize > 0 ? r.PageSize : 50;
                int page = Math.Max(0, Math.Min(r.PageNumber, (photos.Count - 1) / size));
                return new PhotoListResponse
                {
                    PageNumber = page,
                    Photos = photos.Skip(page * size).Take(size).Select(p => new MobilePhoto
                    {
                        FileOid = Store.Int(p, "UserFileOId"),
                        FileName = (string)p["FileAttachmentName"],
                        ThumbnailFileName = (string)p["FileAttachmentName"],
                        Url = (string)p["FileAttachmentUrl"],
                        ThumbnailUrl = (string)p["ThumbNailFileUrl"] ?? (string)p["FileAttachmentUrl"],
                        Description = (string)p["Description"],
                        SpecialFileType = p["SpecialFileType"]?.ToObject<SpecialFileType>() ?? default,
                        Labels = (p["MobileLabelDtoList"] as JArray)?.ToObject<List<MediaLabels>>() ?? new List<MediaLabels>()
                    }).ToList()
                };
            });

            app.Post<MediaAttachmentListRequest>(F + "UploadFiles", (r, c) =>
            {
                List<string> allowed = (c.Contractor["SupportedFileExtensions"] as JArray)?.ToObject<List<string>>() ?? new List<string>();
                var results = new List<FileAttachment>();
                var requests = r.MediaAttachmentList ?? new List<MediaAttachmentRequest>();
                foreach (MediaAttachmentRequest media in requests)
                {
                    string extension = Path.GetExtension(media.FileName ?? string.Empty).ToLowerInvariant();
                    if (media.FileContentBytes == null || media.FileContentBytes.Length == 0) continue;
                    if (allowed.Any() && !allowed.Any(a => string.Equals(a.TrimStart('.'), extension.TrimStart('.'), StringComparison.OrdinalIgnoreCase))) continue;
                    // Held apart under its guid until the item it belongs to is saved, so it is
                    // answered as not yet attached.
                    results.Add(Add(c, new FileAttachment
                    {
                        FileAttachmentName = media.FileName,
                        Description = media.Description,
                        SizeKB = (media.FileContentBytes.Length + 1023) / 1024,
                        FileAttachmentGuid = media.MediaAttachmentGuid,
                        ClientUserFileVisibilityType = media.ClientUserFileVisibilityType,
                        PartnerUserFileVisibilityType = media.PartnerUserFileVisibilityType,
                        MediaLabelList = media.MediaLabelList ?? new List<MediaLabels>(),
                        FileAssociationType = media.FileAssociationType
                    }, 0, media.FileAssociationType, 0));
                    results.Last().UserFileOId = -1;
                }

                return new MediaAttachmentListResponse
                {
                    FileUploadResultList = results,
                    OperationResult = results.Count == requests.Count ? Replies.Ok() : Replies.Failed()
                };
            });
        }

        #region Helpers

        /// <summary>
        /// The contractor's photo labels.
        /// </summary>
        public static List<MediaLabels> Labels(Caller c) => (c.Contractor["PhotoLabels"] as JArray)?.ToObject<List<MediaLabels>>() ?? new List<MediaLabels>();

        /// <summary>
        /// The photos of a project the caller may see, newest first.
        /// </summary>
        public static List<JObject> Photos(Caller c, int projectId)
        {
            return c.Store.Where("files", f => Store.Int(f, "ProjectId") == projectId && ((bool?)f["IsPhoto"] ?? false) && CanSee(c, f))
                .OrderByDescending(f => (DateTime?)f["UploadDate"]).ToList();
        }

        /// <summary>
        /// The files attached to an item, each saying whether clients and partners can see it; an
        /// attached upload no longer carries the guid it was held under.
        /// </summary>
        public static List<FileAttachment> Files(Caller c, MediaAssociationType type, int associationId)
        {
            return c.Store.Where("files", f => Store.Int(f, "AssociationId") == associationId && associationId > 0
                    && (f["FileAssociationType"]?.ToObject<MediaAssociationType>() ?? default) == type && CanSee(c, f))
                .Select(f => f.ToObject<FileAttachment>()).Select(f =>
                {
                    f.IsViewableByClients = Visible(f.ClientUserFileVisibilityType);
                    f.IsViewableByTradePartners = Visible(f.PartnerUserFileVisibilityType);
                    f.FileAttachmentGuid = Guid.Empty;
                    return f;
                }).ToList();
        }

        /// <summary>
        /// Links the given files to an item: known ids and uploads not yet attached (found by their
        /// guid) are moved to it, others are stored, and those marked deleted are removed.
        /// </summary>
        public static void Attach(Caller c, IEnumerable<FileAttachment> files, int projectId, MediaAssociationType type, int associationId)
        {
            foreach (FileAttachment file in files ?? new List<FileAttachment>())
            {
                JObject stored = file.UserFileOId > 0 ? c.Store.Find("files", "UserFileOId", file.UserFileOId)
                    : c.Store.Where("files", f => Store.Int(f, "AssociationId") == 0 && file.FileAttachmentGuid != Guid.Empty && (Guid?)f["FileAttachmentGuid"] == file.FileAttachmentGuid).FirstOrDefault();
                if (file.IsDeleted)
                    stored?.Remove();
                else if (stored != null)
                {
                    stored["ProjectId"] = projectId;
                    stored["AssociationId"] = associationId;
                    stored["FileAssociationType"] = (int)type;
                }
                else
                    Add(c, file, projectId, type, associationId);
            }
        }

        /// <summary>
        /// Stores a new file by the caller (without its bytes) and returns it with its id.
        /// </summary>
        public static FileAttachment Add(Caller c, FileAttachment file, int projectId, MediaAssociationType type, int associationId)
        {
            string extension = Path.GetExtension(file.FileAttachmentName ?? string.Empty).ToLowerInvariant();
            file.UserFileOId = 0;
            file.DataArray = file.ThumbnailDataArray = null;
            file.FileExtension = extension;
            file.IsPhoto = file.IsPhoto || PhotoExtensions.Contains(extension);
            file.UploadDate = DateTime.Now;
            file.FileAssociationType = type;
            JObject stored = c.Store.Save("files", "UserFileOId", file, new { ProjectId = projectId, AssociationId = associationId, UserOId = c.UserId });
            int id = Store.Int(stored, "UserFileOId");
            stored["FileAttachmentUrl"] = $"files/{id}/{file.FileAttachmentName}";
            return stored.ToObject<FileAttachment>();
        }

        /// <summary>
        /// Whether the caller may see a file: staff always, others when its visibility for them is
        /// not Off or they uploaded it.
        /// </summary>
        static bool CanSee(Caller c, JObject file)
        {
            if (c.IsContractorUser || Store.Int(file, "UserOId") == c.UserId) return true;
            return Visible(file[c.IsPartner ? "PartnerUserFileVisibilityType" : "ClientUserFileVisibilityType"]?.ToObject<MediaVisibilityType>() ?? MediaVisibilityType.Off);
        }

        static bool Visible(MediaVisibilityType visibility) => visibility == MediaVisibilityType.On || visibility == MediaVisibilityType.ViewOnly;

        #endregion
    }
}
