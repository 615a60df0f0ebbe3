/*
 * Declares media capture and picking. TakePhotoAsync returns the photo bytes directly, while
 * OpenGalleryAsync returns a plain Task, and the interface exposes picked images through the
 * FinishedPickingImages event. PickFilesAsync returns FileData entries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Platform;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface IMediaServiceHelper
    {
        event EventHandler<List<byte[]>> FinishedPickingImages;
        Task<byte[]> TakePhotoAsync();
        Task OpenGalleryAsync(int maxImageCount = 1);
        Task<List<FileData>> PickFilesAsync(string[] allowedTypes = null);
    }
}
