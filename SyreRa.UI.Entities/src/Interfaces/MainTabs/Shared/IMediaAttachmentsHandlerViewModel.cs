/*
 * Declares three get-only attachment lists, for files, photos and both together. Commands select
 * or remove an attachment, attach files and open the file or photo uploader pages.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Shared
{
    public interface IMediaAttachmentsHandlerViewModel : INavigatingViewModel
    {
        /// <summary>
        /// The lists are get-only, so callers can refill them but not replace them through this
        /// interface.
        /// </summary>
        ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> FileAttachmentDisplayList { get; }
        ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> PhotoAttachmentDisplayList { get; }
        ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> FileAndPhotoAttachmentDisplayList { get; }

        ICommand HandleMediaAttachmentSelected { get; }
        ICommand RemoveMedia { get; }
        ICommand NavigateToFileUploaderPage { get; }
        ICommand NavigateToPhotoUploaderPage { get; }
        ICommand AttachFiles { get; }
    }
}
