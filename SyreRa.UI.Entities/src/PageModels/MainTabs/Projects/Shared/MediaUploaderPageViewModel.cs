/*
 * Drives a page where the user collects up to five photos or files for a project, sets a
 * description, labels and sharing visibility, and uploads them. Navigation data supplies the media
 * type, association type, project id, pop behaviour and a result callback before Load runs. Load
 * fetches the project's upload settings, and file filtering, label choice and request building all
 * read that response later, so they depend on a successful load. BlockExecutingAppearingCommand is
 * raised before the camera, gallery, file picker or label page opens, so that coming back skips
 * the reset and reload that would wipe the picked media. Every edit builds a new list and assigns
 * it to MediaDisplayList so the setter raises a change notification.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Projects;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Requests.Projects.Shared;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.Shared;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared
{
    public class MediaUploaderPageViewModel : NavigatingViewModel, IMediaUploaderPageViewModel, INavigatingViewModel
    {
        /// <summary>
        /// Set from the transferred navigation data; picks between the photo and file flows for
        /// titles, adding media and label filtering.
        /// </summary>
        private MediaType _selectedMediaType;
        private MediaAssociationType _selectedFileAssociationType;
        private string _pageTitle;
        private string _mediaButtonText;
        private string _mediaDescription;
        /// <summary>
        /// Filled by LoadDataInternalAsync from the settings response; AddFilesAsync matches "."
        /// plus the lower-cased extension against it exactly.
        /// </summary>
        private string[] _allowedFileTypes = null;
        private List<FileAttachment> _mediaDisplayList;
        private readonly IMediaServiceHelper _mediaServiceHelper;
        private readonly IProjectClientServiceRepository _projectClientServiceRepository;
        private int _projectId;
        private readonly IValidationHelper _validationHelper;
        private readonly ICustomAlertHelper _customAlertHelper;
        private readonly IDevice _device;
        private bool _isShareSettingsVisibleToClient;
        private bool _isShareSettingsEnabledToClient;
        private bool _isShareSettingsNotAvailableToClient;
        private bool _isShareSettingsVisibleToPartner;
        private bool _isShareSettingsEnabledToPartner;
        private bool _isShareSettingsNotAvailableToPartner;
        private bool _isShareSettingsAvailableToClientAndPartner;
        /// <summary>
        /// Built once per instance with the limit of five formatted into the texts; the same five
        /// is hard-coded as the cap in AddImagesAsync, AddFilesAsync and the gallery handler, so
        /// changing the limit means changing all of them.
        /// </summary>
        private readonly string _maxMediaCountReachedErrorTitle = GetTranslation("MaxReachedErrorTitle");
        private readonly string _maxImageCountReachedErrorDescription = string.Format(GetTranslation("MaxPhotoUploadLimitReachedPO"), 5);
        private readonly string _maxFileCountReachedErrorDescription = string.Format(GetTranslation("MaxFileUploadLimitReachedPO"), 5);
        /// <summary>
        /// When true, UploadMediaAsync leaves this page on the navigation stack after a finished
        /// upload.
        /// </summary>
        private bool _requiresCustomPopAfterFileUploads;
        /// <summary>
        /// Upload settings for the current project; SetShareSettingsUI, SetEmptyLabelsListUI,
        /// AddLabelsAsync, GetMediaAttachment and both visibility getters dereference it, so they
        /// rely on LoadDataInternalAsync having stored it.
        /// </summary>
        private MediaSupportedExtensionResponse _mediaSupportedExtensionResponse;
        private IFilesService _filesService;
        /// <summary>
        /// Receives the upload results after UploadMediaAsync has copied local data onto them, and
        /// is awaited before the page pops.
        /// </summary>
        private Func<List<FileAttachment>, Task> _fileUploadSuccessfulCallback;
        /// <summary>
        /// Labels of the current media kind, sorted by name, rebuilt each time AddLabelsAsync runs.
        /// </summary>
        public List<MediaLabels> FilteredLabelsList;

        public MediaUploaderPageViewModel(
            IFilesService filesService,
            IDevice device,
            ICustomAlertHelper customAlertHelper,
            IValidationHelper validationHelper,
            IProjectClientServiceRepository projectClientServiceRepository,
            IMediaServiceHelper mediaServiceHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _filesService = filesService;
            _mediaServiceHelper = mediaServiceHelper;
            _validationHelper = validationHelper;
            _customAlertHelper = customAlertHelper;
            _device = device;
            _projectClientServiceRepository = projectClientServiceRepository;
            // Created once here and afterwards only cleared or replaced in place, so views bound
            // to it keep the same instance.
            SelectedLabels = new ObservableRangeCollection<SelectableItemDisplayModel>();

            // Load runs the full load; Retry first clears the blocking flag so a retried load
            // never takes the early-return path.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());

            #region List File attachment
            MediaDisplayList = new List<FileAttachment>();
            #endregion
            #region Commands
            AddMedia = BaseCommand.FromTask(async () => await AddMediaAsync());
            AddLabels = BaseCommand.FromTask(async () => await AddLabelsAsync());
            // The view passes the attachment to remove; RemoveMediaAsync matches it by its Guid.
            RemoveMedia = BaseCommand.FromTask<FileAttachment>(async s => await RemoveMediaAsync(s));
            UploadMedia = BaseCommand.FromTask(async () => await UploadMediaAsync());
            #endregion

        }

        #region Public Properties
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        public string MediaButtonText
        {
            get => _mediaButtonText;
            set
            {
                _mediaButtonText = value;
                OnPropertyChanged(nameof(MediaButtonText));
            }
        }
        public string MediaDescription
        {
            get => _mediaDescription;
            set
            {
                _mediaDescription = value;
                OnPropertyChanged(nameof(MediaDescription));
            }
        }
        #endregion
        #region Commands
        public ICommand RemoveMedia { get; }
        public ICommand AddMedia { get; }
        public ICommand AddLabels { get; }
        public ICommand UploadMedia { get; }
        #endregion
        #region Override
        /// <summary>
        /// Only MediaUploaderDataTransfer values are taken; any other value is ignored and leaves
        /// the previous target in place.
        /// </summary>
        public override object TransferredData
        {
            set
            {
                if (value is MediaUploaderDataTransfer data)
                {
                    _selectedMediaType = data.SelectedMediaType;
                    _selectedFileAssociationType = data.SelectedFileAssociationType;
                    _projectId = data.ProjectId;
                    _requiresCustomPopAfterFileUploads = data.RequiresCustomPopAfterFileUploads;
                    _fileUploadSuccessfulCallback = data.FilesUploadSuccessfullCallback;
                    // Cleared so the next Load performs the reset and settings fetch for the new
                    // target.
                    BlockExecutingAppearingCommand = false;
                }
            }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// A plain List raises no per-item events, so every add or remove assigns a fresh list here
        /// to trigger PropertyChanged.
        /// </summary>
        public List<FileAttachment> MediaDisplayList
        {
            get => _mediaDisplayList;
            set
            {
                _mediaDisplayList = value;
                OnPropertyChanged(nameof(MediaDisplayList));
            }
        }
        /// <summary>
        /// The user's sharing toggle for clients; GetClientUserVisibilityType reads it back when
        /// the settings leave the choice to the user.
        /// </summary>
        public bool IsShareSettingsVisibleToClient
        {
            get => _isShareSettingsVisibleToClient;
            set
            {
                _isShareSettingsVisibleToClient = value;
                OnPropertyChanged(nameof(IsShareSettingsVisibleToClient));
            }
        }
        /// <summary>
        /// True when the client visibility type from settings is VisibleTrue.
        /// </summary>
        public bool IsShareSettingsEnabledToClient
        {
            get => _isShareSettingsEnabledToClient;
            set
            {
                _isShareSettingsEnabledToClient = value;
                OnPropertyChanged(nameof(IsShareSettingsEnabledToClient));
            }
        }
        /// <summary>
        /// True when the client visibility type from settings is Hidden.
        /// </summary>
        public bool IsShareSettingsNotAvailableToClient
        {
            get => _isShareSettingsNotAvailableToClient;
            set
            {
                _isShareSettingsNotAvailableToClient = value;
                OnPropertyChanged(nameof(IsShareSettingsNotAvailableToClient));
            }
        }
        public bool IsShareSettingsVisibleToPartner
        {
            get => _isShareSettingsVisibleToPartner;
            set
            {
                _isShareSettingsVisibleToPartner = value;
                OnPropertyChanged(nameof(IsShareSettingsVisibleToPartner));
            }
        }
        public bool IsShareSettingsEnabledToPartner
        {
            get => _isShareSettingsEnabledToPartner;
            set
            {
                _isShareSettingsEnabledToPartner = value;
                OnPropertyChanged(nameof(IsShareSettingsEnabledToPartner));
            }
        }
        public bool IsShareSettingsNotAvailableToPartner
        {
            get => _isShareSettingsNotAvailableToPartner;
            set
            {
                _isShareSettingsNotAvailableToPartner = value;
                OnPropertyChanged(nameof(IsShareSettingsNotAvailableToPartner));
            }
        }
        /// <summary>
        /// SetShareSettingsUI sets this to true only when both client and partner sharing are
        /// Hidden.
        /// </summary>
        public bool IsShareSettingsAvailableToClientAndPartner
        {
            get => _isShareSettingsAvailableToClientAndPartner;
            set
            {
                _isShareSettingsAvailableToClientAndPartner = value;
                OnPropertyChanged(nameof(IsShareSettingsAvailableToClientAndPartner));
            }
        }
        /// <summary>
        /// Holds either the labels returned from the label page or a single IsEmpty placeholder
        /// when the project has no labels.
        /// </summary>
        public ObservableRangeCollection<SelectableItemDisplayModel> SelectedLabels { get; set; }
        #endregion

        #region private Methods
        /// <summary>
        /// LoadDataInternalAsync catches its own exceptions, so IsBusy and LoadCompleted are
        /// restored even when loading fails.
        /// </summary>
        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync();
            IsBusy = false;
            LoadCompleted = true;
        }
        private async Task RetryLoadDataAsync()
        {
            BlockExecutingAppearingCommand = false;
            await LoadDataAsync();
        }
        private async Task LoadDataInternalAsync()
        {
            try
            {
                // Runs before the block check so title and button text are set on every
                // appearance, including a return from a picker.
                SetUIElementsAsync();

                // Coming back from a picker or the label page: skip reset and refetch so picked
                // media, description and labels survive, and consume the flag so the next
                // appearance loads normally.
                if (BlockExecutingAppearingCommand)
                {
                    BlockExecutingAppearingCommand = false;
                    return;
                }
                // Clears media, description and labels before fetching, so a reload starts from an
                // empty page.
                await ResetUIAsync();
                BlockExecutingAppearingCommand = false;
                // Asks the repository for extensions, visibility rules and labels for this project
                // and association type, passing ClientConstants.NeedsToRefreshTimeInSeconds along.
                _mediaSupportedExtensionResponse = await _projectClientServiceRepository.GetUserMediaUploadSettingsForProjectAsync(_projectId, _selectedFileAssociationType, 
                    ClientConstants.NeedsToRefreshTimeInSeconds);

                // Entries must carry the leading dot and lower case to match, for example ".pdf".
                _allowedFileTypes = _mediaSupportedExtensionResponse.SupportedMediaExtensions.ToArray();

                SetShareSettingsUI();
                SetEmptyLabelsListUI();
                // A denied permission shows a message but does not fail the load.
                await CheckAndRequestPermissions();

                // Reached only when every step succeeded; any exception skips this and goes to
                // ErrorHappened instead.
                ShowErrorScreen = false;
                LastRefreshTime = DateTime.UtcNow;

            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }
        /// <summary>
        /// Checks read, then write storage access, requesting each only when not already granted; a
        /// denial logs an event and shows a message, and exceptions are logged and swallowed.
        /// </summary>
        private async Task CheckAndRequestPermissions()
        {
            try
            {
                var readPermission = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (readPermission != PermissionStatus.Granted)
                    readPermission = await Permissions.RequestAsync<Permissions.StorageRead>();

                var writePermission = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                if (writePermission != PermissionStatus.Granted)
                    writePermission = await Permissions.RequestAsync<Permissions.StorageWrite>();

                if (readPermission != PermissionStatus.Granted ||
                    writePermission != PermissionStatus.Granted)
                {
                    LogEvent("Read or Write Permissions not granted.", "");
                    ShowErrorMessage("Please allow Read and Write Storage permissions");
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        /// <summary>
        /// Clearing the page model reuses the same reset as a fresh load.
        /// </summary>
        protected override Task ClearModelData() => ResetUIAsync();
        private async Task ResetUIAsync()
        {
            // A new list rather than Clear, so the setter notifies the view.
            MediaDisplayList = new List<FileAttachment>();
            MediaDescription = string.Empty;
            SelectedLabels.Clear();
            await Task.CompletedTask;
        }
        /// <summary>
        /// Media types other than Image and File do nothing.
        /// </summary>
        private async Task AddMediaAsync()
        {
            switch (_selectedMediaType)
            {
                case MediaType.Image:
                    await AddImagesAsync();
                    break;
                case MediaType.File:
                    await AddFilesAsync();
                    break;
            }
        }
        /// <summary>
        /// Media types other than Image and File keep the previous title and button text.
        /// </summary>
        private void SetUIElementsAsync()
        {
            switch (_selectedMediaType)
            {
                case MediaType.Image:
                    PageTitle = GetTranslation("AttachPhotos");
                    MediaButtonText = GetTranslation("SelectPhotos");
                    break;
                case MediaType.File:
                    PageTitle = GetTranslation("AttachFiles");
                    MediaButtonText = GetTranslation("SelectFiles");
                    break;
            }
        }
        /// <summary>
        /// The default value seeds the toggle, VisibleTrue marks it enabled and Hidden marks it not
        /// available; for example a Hidden client type with default false yields visible false,
        /// enabled false, not available true.
        /// </summary>
        private void SetShareSettingsUI()
        {
            IsShareSettingsVisibleToClient = _mediaSupportedExtensionResponse.MediaVisibilityUserSettings.DefaultClientUserFileVisibilityValue;
            IsShareSettingsEnabledToClient = _mediaSupportedExtensionResponse.MediaVisibilityUserSettings.ClientUserFileVisibilityType == MediaVisibilityType.VisibleTrue;
            IsShareSettingsNotAvailableToClient = _mediaSupportedExtensionResponse.MediaVisibilityUserSettings.ClientUserFileVisibilityType == MediaVisibilityType.Hidden;

            IsShareSettingsVisibleToPartner = _mediaSupportedExtensionResponse.MediaVisibilityUserSettings.DefaultPartnerUserFileVisibilityValue;
            IsShareSettingsEnabledToPartner = _mediaSupportedExtensionResponse.MediaVisibilityUserSettings.PartnerUserFileVisibilityType == MediaVisibilityType.VisibleTrue;
            IsShareSettingsNotAvailableToPartner = _mediaSupportedExtensionResponse.MediaVisibilityUserSettings.PartnerUserFileVisibilityType == MediaVisibilityType.Hidden;

            IsShareSettingsAvailableToClientAndPartner = IsShareSettingsNotAvailableToClient && IsShareSettingsNotAvailableToPartner;
        }
        /// <summary>
        /// Shows a single IsEmpty "NoLabels" item when the project has no labels at all; otherwise
        /// SelectedLabels stays as the reset left it.
        /// </summary>
        private void SetEmptyLabelsListUI()
        {
            if (_mediaSupportedExtensionResponse.MediaLabelsList.Any())
                return;
            var noLabelsListList = new List<SelectableItemDisplayModel>()
            {
                new SelectableItemDisplayModel
                {
                    Description = GetTranslation("NoLabels"),
                    IsEmpty = true,
                }
            };
            SelectedLabels.ReplaceRange(noLabelsListList);
        }
        private async Task AddImagesAsync()
        {
            try
            {
                // With five entries already listed, show the photo limit message and open nothing.
                if (MediaDisplayList.Count == 5)
                {
                    await DisplayMessage(_maxMediaCountReachedErrorTitle, _maxImageCountReachedErrorDescription);

                    return;
                }
                #region translations
                var pictureTitleTranslation = GetTranslation("Picture");
                var takePictureTranslation = GetTranslation("TakePicture");
                var choosePictureTranslation = GetTranslation("ChoosePicture");
                #endregion

                // The chosen option comes back as its translated text and is compared against the
                // same translations; any other result matches neither branch and the list stays as
                // it was.
                var result = await DisplayActionSheet(pictureTitleTranslation, takePictureTranslation, choosePictureTranslation);
                // Working copy, so MediaDisplayList is replaced only once the new entry is ready.
                List<FileAttachment> displayList = new List<FileAttachment>(MediaDisplayList);

                // Set before the camera or gallery opens, because the page appears again
                // afterwards and Load would otherwise reset the list.
                BlockExecutingAppearingCommand = true;

                if (result == takePictureTranslation)
                {
                    var image = await _mediaServiceHelper.TakePhotoAsync();
                    // An empty capture leaves the list unchanged.
                    if (image.IsEmpty())
                        return;

                    displayList.Add(new FileAttachment
                    {
                        DataArray = image,
                        FileAttachmentGuid = Guid.NewGuid(),
                        Description = MediaDescription,
                        IsPhoto = true,
                        FileAttachmentName = $"{DateTime.Now.Ticks}.png"
                    });
                    MediaDisplayList = new List<FileAttachment>(displayList);
                }
                else if (result == choosePictureTranslation)
                {
                    // Subscribed just before opening the gallery; the handler unsubscribes itself
                    // after one delivery, so each opening subscribes once more.
                    _mediaServiceHelper.FinishedPickingImages += MediaServiceHelper_FinishedPickingImages;
                    // Asks for at most the remaining slots, for example two when three items are
                    // listed.
                    await _mediaServiceHelper.OpenGalleryAsync(5 - displayList.Count);
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        /// <summary>
        /// Adds the picked files whose extension is allowed, reports the rejected ones by name,
        /// then trims the list to five.
        /// </summary>
        private async Task AddFilesAsync()
        {
            try
            {
                if (MediaDisplayList.Count == 5)
                {
                    await DisplayMessage(_maxMediaCountReachedErrorTitle, _maxFileCountReachedErrorDescription);

                    return;
                }

                List<FileAttachment> displayList = new List<FileAttachment>(MediaDisplayList);
                // Set before the picker opens so the page's reappearance does not reset the list.
                BlockExecutingAppearingCommand = true;
                List<string> listOfValidationErrors = new List<string>();
                var files = await _mediaServiceHelper.PickFilesAsync();
                // Returns without changes when no list comes back or its first entry is null.
                if (files?[0] == null)
                    return;
                foreach (var file in files)
                {
                    // A file with data but no extension is given "docx" before the check.
                    if (file.FileExtension.IsEmpty() && 
                        !file.DataArray.IsEmpty())
                    {
                        file.FileExtension = "docx";
                    }
                    // For example a file extension "PDF" is tested as ".pdf" against the allowed
                    // list.
                    bool isFileTypeSupported = _allowedFileTypes.Contains("." + file.FileExtension.ToLower());
                    if (isFileTypeSupported)
                    {
                        displayList.Add(new FileAttachment
                        {
                            FileAttachmentName = file.FileName,
                            FileAttachmentUrl = file.FilePath,
                            UploadDate = DateTime.Now,
                            FileExtension = file.FileExtension,
                            DataArray = file.DataArray,
                            FileAttachmentGuid = Guid.NewGuid(),
                            IsPhoto = false,
                            Description = MediaDescription
                        });
                    }
                    else
                    { 
                        // Rejected names are collected so one combined message lists them all.
                        listOfValidationErrors.Add(file.FileName); 
                    }
                }

                await Task.Delay(100);

                if (listOfValidationErrors.Any())
                {
                    var validationModel = _validationHelper.GetMediaValidationErrorMessage(listOfValidationErrors, GetTranslation("FileTypeNotSupportedError"));
                    // iOS gets the custom centred alert; other platforms get the standard dialog.
                    if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.iOS)
                    {
                        await _customAlertHelper.DisplayCustomAlertAsync(
                            CustomAlertTextAlignType.Middle,
                            validationModel.Title,
                            validationModel.Content,
                            GetTranslation("Ok"));
                    }
                    else
                    {
                        await DisplayMessage(validationModel.Title, validationModel.Content,
                        GetTranslation("Ok"));
                    }
                }

                // Keeps the first five entries, so earlier items win; for example three listed
                // plus four picked gives seven, and the last two picked are removed from index
                // five.
                if (displayList.Count > 5)
                {
                    var filesToRemove = displayList.Count - 5;

                    if (displayList.Count > 5)
                    {
                        displayList.RemoveRange(5, filesToRemove);
                        await DisplayMessage(_maxMediaCountReachedErrorTitle, _maxFileCountReachedErrorDescription);
                    }
                }
                // Assigned even when nothing was accepted, which raises a change notification with
                // the same content.
                MediaDisplayList = new List<FileAttachment>(displayList);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        /// <summary>
        /// Matches by Guid rather than by reference, and returns without changes when no entry has
        /// that Guid.
        /// </summary>
        private async Task RemoveMediaAsync(FileAttachment file)
        {
            List<FileAttachment> existingList = new List<FileAttachment>(MediaDisplayList);
            var existingFile = MediaDisplayList.FirstOrDefault(i => i.FileAttachmentGuid == file.FileAttachmentGuid);

            if (existingFile == null)
                return;
            existingList.Remove(existingFile);
            MediaDisplayList = new List<FileAttachment>(existingList);

            await Task.CompletedTask;
        }

        #region Event Based
        /// <summary>
        /// Handles the gallery result; an empty result leaves the list unchanged but still
        /// unsubscribes.
        /// </summary>
        private void MediaServiceHelper_FinishedPickingImages(object sender, List<byte[]> e)
        {
            if (!e.IsEmpty())
            {

                // New images are appended after the entries already listed.
                List<FileAttachment> existing = new List<FileAttachment>(MediaDisplayList);
                existing.AddRange(e.Select(i => new FileAttachment
                {
                    DataArray = i,
                    FileAttachmentGuid = Guid.NewGuid(),
                    IsPhoto = true,
                    FileAttachmentName = $"{DateTime.Now.Ticks}.png"
                }));
                // The trim to five runs only on Android; on other platforms every delivered image
                // is added.
                if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
                {
                    if (existing.Count > 5)
                    {
                        var filesToRemove = existing.Count - 5;

                        if (existing.Count > 5)
                        {
                            existing.RemoveRange(5, filesToRemove);
                            DisplayMessage(_maxMediaCountReachedErrorTitle, _maxImageCountReachedErrorDescription).ConfigureAwait(false);
                        }
                    }
                }
                MediaDisplayList = new List<FileAttachment>(existing);
            }

            // Unsubscribes on every delivery so the handler runs once per gallery opening.
            _mediaServiceHelper.FinishedPickingImages -= MediaServiceHelper_FinishedPickingImages;
        }
        #endregion

        #region Labels
        /// <summary>
        /// Marks a label as selected when any entry in SelectedLabels has its LabelOId as TypeId,
        /// and puts selected ones in the "Labels" group, others in an empty group.
        /// </summary>
        private SelectableItemDisplayModel GetLabelItemForDisplay(MediaLabels selectedLabel)
        {
            return new SelectableItemDisplayModel
            {
                Description = selectedLabel.Name,
                TypeId = selectedLabel.LabelOId,
                IsSelected = SelectedLabels.Any(i => i.TypeId == selectedLabel.LabelOId),
                GroupName = SelectedLabels.Any(i => i.TypeId == selectedLabel.LabelOId) ? "Labels" : string.Empty
            };
        }
        #endregion

        /// <summary>
        /// A fixed Hidden or VisibleTrue from the settings is passed through; any other type lets
        /// the user's toggle decide between Visible and VisibleFalse.
        /// </summary>
        private MediaVisibilityType GetClientUserVisibilityType()
        {
            switch (_mediaSupportedExtensionResponse.MediaVisibilityUserSettings.ClientUserFileVisibilityType)
            {
                case MediaVisibilityType.Hidden:
                    return MediaVisibilityType.Hidden;
                case MediaVisibilityType.VisibleTrue:
                    return MediaVisibilityType.VisibleTrue;
            }

            return IsShareSettingsVisibleToClient ? MediaVisibilityType.Visible : MediaVisibilityType.VisibleFalse;
        }
        /// <summary>
        /// Same rule as for clients, using the partner setting and IsShareSettingsVisibleToPartner.
        /// </summary>
        private MediaVisibilityType GetPartnerUserVisibilityType()
        {
            switch (_mediaSupportedExtensionResponse.MediaVisibilityUserSettings.PartnerUserFileVisibilityType)
            {
                case MediaVisibilityType.Hidden:
                    return MediaVisibilityType.Hidden;
                case MediaVisibilityType.VisibleTrue:
                    return MediaVisibilityType.VisibleTrue;
            }

            return IsShareSettingsVisibleToPartner ? MediaVisibilityType.Visible : MediaVisibilityType.VisibleFalse;
        }
        /// <summary>
        /// Description, labels, visibility and association type come from page-level state, so they
        /// are the same for every file in one upload; the Guid travels along so results can be
        /// matched back.
        /// </summary>
        private MediaAttachmentRequest GetMediaAttachment(FileAttachment fileAttachment)
        {
            return new MediaAttachmentRequest
            {
                FileContentBytes = fileAttachment.DataArray,
                FileName = fileAttachment.FileAttachmentName,
                ClientUserFileVisibilityType = GetClientUserVisibilityType(),
                PartnerUserFileVisibilityType = GetPartnerUserVisibilityType(),
                MediaLabelList = _mediaSupportedExtensionResponse.MediaLabelsList.Where(c => SelectedLabels.Any(x => x.TypeId == c.LabelOId)).ToList(),
                Description = MediaDescription,
                FileAssociationType = _selectedFileAssociationType,
                MediaAttachmentGuid = fileAttachment.FileAttachmentGuid
            };
        }

        /// <summary>
        /// Opens the label page with the labels of the current kind, marking those already chosen;
        /// the choice comes back through ReceiveData.
        /// </summary>
        private async Task AddLabelsAsync()
        {
            // Set before navigating so returning from the label page keeps the media and
            // description.
            BlockExecutingAppearingCommand = true;

            // Files use labels whose LabelTypeName is "File"; every other media type uses "Photo".
            FilteredLabelsList = _selectedMediaType == MediaType.File ?
                _mediaSupportedExtensionResponse.MediaLabelsList.Where(c => c.LabelTypeName == "File").OrderBy(label => label.Name).ToList() :
                _mediaSupportedExtensionResponse.MediaLabelsList.Where(c => c.LabelTypeName == "Photo").OrderBy(label => label.Name).ToList();

            var labelDisplayModelList = FilteredLabelsList.Select(GetLabelItemForDisplay).ToList();

            await NavigationHelper.NavigateAsync<IMediaLabelsPageViewModel>(Navigation, labelDisplayModelList);
        }
        private async Task UploadMediaAsync()
        {
            try
            {
                IsBusy = true;
                // One request for each listed attachment.
                List<MediaAttachmentRequest> mediaRequest =
                    MediaDisplayList.Select(GetMediaAttachment).ToList();

                var response = await _filesService.UploadMediaFiles(mediaRequest);
                // A file-save failure shows the default error and returns without calling the
                // callback or popping the page.
                if (response.OperationResult.ValidationErrorList.Contains(Constants.PresentationConstants.ErrorCodes.ExceptionOccuredSavingFile))
                {
                    var errorTitle = GetTranslation("Default_Error_Title");

                    await DisplayMessage(errorTitle, GetTranslation("Default_Error_Body"));

                    return;
                }
                // When the response flags an error with no error codes but with some results, each
                // request whose Guid has no matching result is named as unsent; for example three
                // sent and two returned names the third. With no results at all, no message is
                // shown.
                if (response.OperationResult.ValidationError)
                {
                    if (!response.OperationResult.ValidationErrorList.Any())
                    {
                        if (response.FileUploadResultList.Any())
                        {
                            var fileNames = new List<string>();
                            var listOfUnSendMediaFiles = mediaRequest.Where
                                (c => !response.FileUploadResultList.Any
                                    (x => x.FileAttachmentGuid == c.MediaAttachmentGuid)).ToList();

                            listOfUnSendMediaFiles.ForEach(x => fileNames.Add(x.FileName));

                            var validationModel = _validationHelper.GetMediaValidationErrorMessage(fileNames, GetTranslation("UnSentFileError"));

                            if (ClientConstants.BuildConfiguration.Platform == BuildPlatforms.iOS)
                            {
                                await _customAlertHelper.DisplayCustomAlertAsync(
                                    CustomAlertTextAlignType.Middle,
                                    validationModel.Title,
                                    validationModel.Content,
                                    GetTranslation("Ok"));
                            }
                            else
                            {
                                await DisplayMessage(validationModel.Title, validationModel.Content,
                                GetTranslation("Ok"));
                            }
                        }
                    }
                }

                // Copies the photo flag, extension and bytes from the listed item with the same
                // Guid onto each result, and sets IsViewableByClients from whether the current
                // user is a Client.
                response.FileUploadResultList.ForEach(res =>
                {
                    var existingItem = MediaDisplayList
                        .SingleOrDefault(c => c.FileAttachmentGuid == res.FileAttachmentGuid);
                    if (existingItem != null)
                    {
                        res.IsPhoto = existingItem.IsPhoto;
                        res.FileExtension = existingItem.FileExtension;
                        res.DataArray = existingItem.DataArray;
                        res.IsViewableByClients = UserInfo.CoConUserType == UserType.Client;
                    }
                });

                // Runs before the pop, so the caller gets the enriched results while this page is
                // still open.
                if (_fileUploadSuccessfulCallback != null)
                    await _fileUploadSuccessfulCallback(response.FileUploadResultList);

                if (!_requiresCustomPopAfterFileUploads)
                    await NavigationHelper.PopAsync(Navigation);
            }
            catch (Exception e)
            {
                // Failures in building requests, the upload call or the callback end here; the
                // page stays open while the message is shown and the exception logged.
                await Task.Run(async () =>
                {
                    var validationModel = _validationHelper.GetExceptionErrorMessage(e);
                    await DisplayMessage(validationModel.Title, validationModel.Content);
                    LogException(e);
                });
            }
            finally
            {
                // Clears the busy state on every path, including the early return after a save
                // failure.
                IsBusy = false;
            }
        }
        #endregion

        #region Data Transfer
        /// <summary>
        /// Only results from the label page in the expected list form are taken; they are sorted by
        /// Description and replace SelectedLabels, which also removes the no-labels placeholder.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            //Receiving Labels
            if (typeof(T) == typeof(IMediaLabelsPageViewModel) &&
                dataToReceive is List<SelectableItemDisplayModel> responses)
            {
                responses = responses.OrderBy(user => user.Description).ToList();
                SelectedLabels.ReplaceRange(responses);
            }
        }
        #endregion
        /// <summary>
        /// Explicit interface member that forwards to the inherited IsBusy, so both views of the
        /// model share one busy state.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }
    }
}
