/*
 * Keeps one working list of file attachments and rebuilds three bound display collections from it:
 * files only, photos only, and both together. SetupFileAndPhotoDisplayList seeds the list and the
 * collections from outside and can prefetch photo images in the background. The upload page's
 * callback appends new items, and RemoveMedia deletes an item; each then rebuilds the affected
 * collections from the working list and passes the whole list to the UpdateMediaAttachments hook.
 * Selecting an item opens a 360 viewer for pano photos, shows an offline message for files when
 * the app is offline, and otherwise hands the item to the shared file interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions.Shared;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.MainTabs.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Base;
using FFImageLoading;
using FFImageLoading.Work;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.Shared
{
    public class MediaAttachmentsHandlerViewModel : NavigatingViewModel, IMediaAttachmentsHandlerViewModel
    {
        private ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> _fileAttachmentDisplayList;
        private ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> _photoAttachmentDisplayList;
        /// <summary>
        /// The constructor does not create this collection, so it stays null until
        /// SetupFileAndPhotoDisplayList or an add or remove assigns it.
        /// </summary>
        private ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> _fileAndPhotoAttachmentDisplayList;
        private readonly IShareFileService _shareFileService;
        private readonly IFileDownloadService _fileDownloadService;
        /// <summary>
        /// The source for every rebuilt display collection. After setup it holds only the sorted
        /// and, for clients, filtered items, so later adds and removes work on that reduced set.
        /// </summary>
        private List<FileAttachment> _mediaAttachments;

        public MediaAttachmentsHandlerViewModel(IFileDownloadService fileDownloadService,
            IShareFileService shareFileService, 
            IAnalyticsService analyticsService, 
            IMessageDialogService dialogService, 
            IUserDataHelper userDataHelper, 
            INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _shareFileService = shareFileService;
            _fileDownloadService = fileDownloadService;
            _mediaAttachments = new List<FileAttachment>();
            FileAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>();
            PhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>();
            // The command always passes the default useMainPageNavigation of true; callers that
            // need false must call HandleMediaAttachmentSelectedAsync directly.
            HandleMediaAttachmentSelected = BaseCommand.FromTask<DefaultMediaAttachmentDisplayModel>(mediaDisplayModel => HandleMediaAttachmentSelectedAsync(mediaDisplayModel));
            RemoveMedia = BaseCommand.FromTask<DefaultMediaAttachmentDisplayModel>(RemoveMediaAsync);
            NavigateToFileUploaderPage = BaseCommand.FromTask(() => NavigateToMediaUploadPageAsync(MediaType.Files));
            NavigateToPhotoUploaderPage = BaseCommand.FromTask(() => NavigateToMediaUploadPageAsync(MediaType.Photos));
            AttachFiles = BaseCommand.FromTask(() => AttachFilesAsync());
        }

        /// <summary>
        /// The code replaces these collections instead of changing them in place, so each setter
        /// raises a change notification to make bound views pick up the new instance.
        /// </summary>
        public ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> FileAttachmentDisplayList
        {
            get => _fileAttachmentDisplayList;
            private set
            {
                _fileAttachmentDisplayList = value;
                OnPropertyChanged(nameof(FileAttachmentDisplayList));
            }
        }

        public ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> PhotoAttachmentDisplayList
        {
            get => _photoAttachmentDisplayList;
            private set
            {
                _photoAttachmentDisplayList = value;
                OnPropertyChanged(nameof(PhotoAttachmentDisplayList));
            }
        }
        
        public ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> FileAndPhotoAttachmentDisplayList
        {
            get => _fileAndPhotoAttachmentDisplayList;
            private set
            {
                _fileAndPhotoAttachmentDisplayList = value;
                OnPropertyChanged(nameof(FileAndPhotoAttachmentDisplayList));
            }
        }
        
        public ICommand HandleMediaAttachmentSelected { get; set; }
        public ICommand RemoveMedia { get; }
        public ICommand NavigateToFileUploaderPage { get; }
        public ICommand NavigateToPhotoUploaderPage { get; }
        public ICommand AttachFiles { get; }

        /// <summary>
        /// Explicit interface member that forwards to the base IsBusy, so both names read and write
        /// the same flag.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }
        
        /// <summary>
        /// Clears only the file and photo collections; the combined collection and
        /// _mediaAttachments keep their contents.
        /// </summary>
        protected override Task ClearModelData()
        {
            FileAttachmentDisplayList.Clear();
            PhotoAttachmentDisplayList.Clear();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hook with a default that returns its input unchanged. It runs after the callback and
        /// media type are set, and the object it returns is the one sent to the upload page.
        /// </summary>
        protected virtual MediaUploaderDataTransfer SetDataTransferPropertiesForFileUploads(MediaUploaderDataTransfer dataTransfer) { return dataTransfer; }
        
        /// <summary>
        /// Hook with a default that does nothing. It receives the whole working list after an
        /// upload, before the collections are rebuilt, and after a removal, once they have been
        /// rebuilt.
        /// </summary>
        protected virtual Task UpdateMediaAttachments(List<FileAttachment> updatedFiles) { return Task.CompletedTask; }

        public void SetupFileAndPhotoDisplayList(List<FileAttachment> fileAttachments, bool preLoadMedia = false, bool setVisibilityAsSecondaryText = false)
        {
            // Null input resets all three collections and the working list to empty and skips
            // prefetching.
            if(fileAttachments == null)
            {
                FileAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>();
                PhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>();
                FileAndPhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>();
                _mediaAttachments = new List<FileAttachment>();
                return;
            }
            
            // Sorting before the split keeps both the file and photo lists newest first. For
            // example, uploads dated Monday, Wednesday and Tuesday come out as Wednesday, Tuesday,
            // Monday.
            fileAttachments = fileAttachments.OrderByDescending(x => x.UploadDate).ToList();

            // Client users see only items marked viewable by clients, and that filtered list is
            // the one stored at the end.
            if (UserInfo.CoConUserType == UserType.Client)
            {
                fileAttachments = fileAttachments.Where(x => x.IsViewableByClients).ToList();
            }
            
            var onlyFileAttachments = fileAttachments.Where(x => !x.IsPhoto).ToList();
            var onlyPhotoAttachments = fileAttachments.Where(x => x.IsPhoto).ToList();
            var fileMedia = new List<DefaultMediaAttachmentDisplayModel>();
            var photoMedia = new List<DefaultMediaAttachmentDisplayModel>();
            var fileAndPhotoMedia = new List<DefaultMediaAttachmentDisplayModel>();
            
            // When a source list is empty the matching list stays empty instead of being mapped.
            // The visibility text is added only when setVisibilityAsSecondaryText is true.
            if(fileAttachments.Any()) fileAndPhotoMedia = fileAttachments.Select(x => x.GetMediaAttachmentDisplayModel(secondaryText: setVisibilityAsSecondaryText ? GetFileVisibilityText(x) : null)).ToList();
            if (onlyFileAttachments.Any()) fileMedia = onlyFileAttachments.Select(file => file.GetMediaAttachmentDisplayModel(secondaryText: setVisibilityAsSecondaryText ? GetFileVisibilityText(file) :  null)).ToList();
            if(onlyPhotoAttachments.Any()) photoMedia = onlyPhotoAttachments.Select(photo => photo.GetMediaAttachmentDisplayModel(secondaryText: setVisibilityAsSecondaryText ? GetFileVisibilityText(photo) :  null)).ToList();
                
            FileAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(fileMedia);
            PhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(photoMedia);
            FileAndPhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(fileAndPhotoMedia);
            
            _mediaAttachments = fileAttachments;
            
            // Only photos are prefetched, and only when preLoadMedia is true and ShouldShowBanner
            // is false.
            if (ShouldShowBanner || !preLoadMedia) return;
            DownloadAttachmentsToDisk(onlyPhotoAttachments);
        }
        
        private async Task AttachFilesAsync()
        {
            try
            {
                // The flag is raised while the action sheet is open and lowered once it returns.
                BlockExecutingAppearingCommand = true;
                
                string titleTranslation = "Attach";
                string attachFilesTranslation = "Files";
                string attachPhotosTranslation = "Photos";

                var result = await DisplayActionSheet(titleTranslation, attachFilesTranslation, attachPhotosTranslation);

                BlockExecutingAppearingCommand = false;
                
                // The result is compared with the same literal labels shown on the sheet; any
                // other result, such as a dismissal, navigates nowhere.
                if (result == attachFilesTranslation)
                {
                    await NavigateToMediaUploadPageAsync(MediaType.Files);
                }
                else if(result == attachPhotosTranslation)
                {
                    await NavigateToMediaUploadPageAsync(MediaType.Photos);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>
        /// The checks run from broadest to narrowest. A file viewable by clients and trade partners
        /// gets "ClientsAndTradePartners", one viewable only by trade partners gets
        /// "TradePartners", and one viewable by neither gets "TeamOnly".
        /// </summary>
        private string GetFileVisibilityText(FileAttachment fileAttachment)
        {
            if (fileAttachment.IsViewableByClients && fileAttachment.IsViewableByTradePartners)
            {
                return GetTranslation("ClientsAndTradePartners");
            }
            
            if (fileAttachment.IsViewableByClients)
            {
                return GetTranslation("Clients");
            }

            if (fileAttachment.IsViewableByTradePartners)
            {
                return GetTranslation("TradePartners");
            }

            return GetTranslation("TeamOnly");
        }
            
        protected virtual async Task NavigateToMediaUploadPageAsync(MediaType mediaTypeToUpload)
        {
            // The callback captures the media type, so files that come back from the upload page
            // rebuild the list for the type that was chosen.
            var dataTransfer = new MediaUploaderDataTransfer()
            {
                FilesUploadSuccessfullCallback = async (files) => await AddNewlyUploadedMediaAttachments(files, mediaTypeToUpload),
                SelectedMediaType = mediaTypeToUpload
            };
            
            dataTransfer = SetDataTransferPropertiesForFileUploads(dataTransfer);

            await NavigationHelper.NavigateAsync<IMediaUploaderPageViewModel>(Navigation, dataTransfer);
        }

        private async Task AddNewlyUploadedMediaAttachments(List<FileAttachment> newlyUploadedFiles, MediaType mediaType)
        {
            // New uploads go to the end and are not sorted again, so they follow the newest-first
            // items from setup. Items rebuilt here are created without the visibility secondary
            // text that setup can add.
            _mediaAttachments.AddRange(newlyUploadedFiles);
            await UpdateMediaAttachments(_mediaAttachments);

            // The display flag is true for items with a non-empty FileAttachmentGuid.
            if (mediaType == MediaType.Files)
                FileAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(_mediaAttachments.Where(t => !t.IsPhoto).Select(file => file.GetMediaAttachmentDisplayModel(file.FileAttachmentGuid != Guid.Empty)));
            else
                PhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(_mediaAttachments.Where(t => t.IsPhoto).Select(file => file.GetMediaAttachmentDisplayModel(file.FileAttachmentGuid != Guid.Empty)));
            // The combined collection is rebuilt from every working item, whatever its type.
            SetFileAndPhotoAttachmentDisplayList();

            await Task.CompletedTask;
        }
        
        private async Task RemoveMediaAsync(DefaultMediaAttachmentDisplayModel fileToBeDeleted)
        {
            // Items are matched by FileAttachmentGuid against the display model's
            // NewlyUploadedMediaGuid. If that value is Guid.Empty, every attachment with an empty
            // FileAttachmentGuid is removed. If nothing matches, the collections are still
            // rebuilt.
            _mediaAttachments.RemoveAll(x => x.FileAttachmentGuid == fileToBeDeleted.NewlyUploadedMediaGuid);
            
            // Only the collection of the removed item's type is rebuilt; the other keeps its
            // current instance.
            if(!fileToBeDeleted.IsPhoto)
            {
                var fileAttachments = _mediaAttachments.Where(t => !t.IsPhoto).ToList();
                FileAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(fileAttachments.Select(file => file.GetMediaAttachmentDisplayModel(file.FileAttachmentGuid != Guid.Empty)));
            }
            else
            {
                var photoAttachments = _mediaAttachments.Where(t => t.IsPhoto).ToList();
                PhotoAttachmentDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(photoAttachments.Select(file => file.GetMediaAttachmentDisplayModel(file.FileAttachmentGuid != Guid.Empty)));
            }
            
            SetFileAndPhotoAttachmentDisplayList();
            await UpdateMediaAttachments(_mediaAttachments);

            await Task.CompletedTask;
        }

        private void SetFileAndPhotoAttachmentDisplayList() => FileAndPhotoAttachmentDisplayList =
            new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(_mediaAttachments.Select(file => file.GetMediaAttachmentDisplayModel(file.FileAttachmentGuid != Guid.Empty)));
        
        public async Task HandleMediaAttachmentSelectedAsync(DefaultMediaAttachmentDisplayModel mediaDisplayModel, bool useMainPageNavigation = true)
        {
            if (mediaDisplayModel is null) return;

            // The check order matters: a pano photo goes to the 360 viewer even when offline, and
            // only non-photos are blocked offline.
            if (mediaDisplayModel.IsPhoto && mediaDisplayModel.SpecialFileType == SpecialFileType.Pano)
            {
                await NavigateTo360ViewerAsync(mediaDisplayModel.ProjectOrContractorId, mediaDisplayModel.ItemId, useMainPageNavigation);
                return;
            }
            
            if (!mediaDisplayModel.IsPhoto && IsAppOffline)
            {
                var deviceOfflineTranslation = GetTranslation("DeviceOffline");
                var offlineMessageTranslaion = GetTranslation("OfflineMessageForViewFiles");
                await DisplayMessage(deviceOfflineTranslation!, offlineMessageTranslaion!);
                return;
            }
            
            // The index is counted within attachments whose SpecialFileType is None, not within
            // the display collection. If no UserFileOId matches ItemId, FindIndex returns -1 and
            // that value is passed on unchanged.
            var fileAttachmentList = _mediaAttachments.Where(i => i.SpecialFileType == SpecialFileType.None).ToList();
            var fileAttachmentIndex = fileAttachmentList.FindIndex(c => c.UserFileOId == mediaDisplayModel.ItemId);
            
            await HandleFileAttachmentInteractionAsync((fileAttachmentIndex, fileAttachmentList), _fileDownloadService, _shareFileService);
        }
        
        private void DownloadAttachmentsToDisk(List<FileAttachment> mediaAttachments)
        {
            try
            {
                // The download runs without being awaited, so setup returns at once. This catch
                // only covers starting the task; exceptions thrown inside it never reach this
                // catch.
                Task.Run(() =>
                {
                    foreach (var media in mediaAttachments)
                    {
                        // Each image is cached for 30 days, and DownloadOnlyAsync is started
                        // without waiting for it, so the loop starts every download in turn.
                        TaskParameter imgLoad = ImageService.Instance.LoadUrl(media.FileAttachmentUrl, TimeSpan.FromDays(30));
                        imgLoad.DownloadOnlyAsync();
                    }
                });
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
