/*
 * Lists the photos of one project label in pages fetched from the files service, turning each
 * photo into a three-row display item. TransferredData sets the project, label, title and label
 * name and restarts paging. Load and Retry clear the list and fetch page 0. LoadMore fetches the
 * page after the last accepted one when the item it is given is the last in the list. Selecting a
 * photo opens its page modally, and the attach command opens an upload page for the same project
 * and label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Photos;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.Resx;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Photos
{
    public class NewPhotosListPageViewModel : NavigatingViewModel, INewPhotosListPageViewModel
    {
        #region Fields

        private IFilesService _filesService;
        private ObservableRangeCollection<DefaultThreeRowDisplayModel> _projectPhotos;

        private int _projectId;

        /// <summary>
        /// Page number of the last accepted response. It starts at 0 and is reset by
        /// TransferredData and ClearModelData.
        /// </summary>
        private int _pageNumber = 0;
        /// <summary>
        /// Every request asks for this many photos; nothing here changes it.
        /// </summary>
        private int _pageSize = 50;
        private int _labelId;
        private string _labelName;

        #endregion

        #region Constructors

        public NewPhotosListPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper,
            IFilesService filesService)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _filesService = filesService;

            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            Retry = BaseCommand.FromTask(async () => await LoadDataAsync());
            // The command parameter is unboxed as an int file id.
            PhotoSelected = BaseCommand.FromTask(async fileOid => await NavigateToDisplayPhotoInWebview((int)fileOid));
            NavigateToAttachPhotos = BaseCommand.FromTask(async () => await NavigateToAttachPhotoInWebview());
            LoadMore = BaseCommand.FromTask(async item => await LoadMoreAsync(item));
            ProjectPhotos = new ObservableRangeCollection<DefaultThreeRowDisplayModel>();
        }

        #endregion

        #region Properties

        public string LabelName
        {
            get => _labelName;
            set
            {
                _labelName = value;

                OnPropertyChanged(nameof(LabelName));
            }
        }

        public ObservableRangeCollection<DefaultThreeRowDisplayModel> ProjectPhotos
        {
            get => _projectPhotos;
            set
            {
                _projectPhotos = value;
                OnPropertyChanged(nameof(ProjectPhotos));
            }
        }

        public override object TransferredData
        {
            set
            {
                // Item1 is the project id, Item2 the page title, Item3 the label id and Item4 the
                // label name. Any other value leaves the current settings unchanged. The photo
                // list is not cleared here, only by Load, Retry or ClearModelData.
                if (!(value is Tuple<int, string, int, string> tempData)) return;
                _pageNumber = 0;
                Title = tempData.Item2;
                _projectId = tempData.Item1;
                _labelId = tempData.Item3;
                LabelName = tempData.Item4;
            }
        }

        string INewPhotosListPageViewModel.Title
        {
            get => Title;
        }

        bool INavigatingViewModel.IsBusy
        {
            get { return IsBusy; }
            set { IsBusy = value; }
        }

        #endregion

        #region Commands

        public ICommand PhotoSelected { get; set; }

        private async Task LoadMoreAsync(object selectedItem)
        {
            try
            {
                // Acts only when the given item has the same ItemId as the last photo in the list.
                // For a list ending with item 310, item 305 does nothing, while item 310 requests
                // page _pageNumber + 1.
                if (!(selectedItem is DefaultThreeRowDisplayModel displayModel)) return;

                var lastPhoto = ProjectPhotos.LastOrDefault();

                if (lastPhoto != null && lastPhoto.ItemId == displayModel.ItemId)
                {
                    var pageToQuery = _pageNumber + 1;
                    await LoadDataInternalAsync(pageToQuery);
                }
            }
            catch (Exception ex)
            {
                ErrorHappened(ex);
                ShowErrorMessage("Please check your connection or try again later.");
            }
        }

        public ICommand NavigateToAttachPhotos { get; set; }
        public ICommand LoadMore { get; set; }

        #endregion

        #region Data Loading Methods

        private async Task LoadDataAsync()
        {
            try
            {
                IsBusy = true;
                LoadCompleted = false;
                // Cleared first so that page 0 passes the duplicate check in
                // LoadDataInternalAsync, even while _pageNumber is still 0.
                ProjectPhotos.Clear();
                await LoadDataInternalAsync(0);
                ShowErrorScreen = false;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
                ShowErrorMessage("Please check your connection or try again later.");
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        private async Task LoadDataInternalAsync(int pageToQuery)
        {
            var photosResponse = await _filesService.FetchPhotos(_projectId, _labelId, pageToQuery, _pageSize);

            // Drops a response whose page number matches the page already shown. For example,
            // after page 1 is shown, a reply reporting page 1 again adds nothing. With an empty
            // list the check is skipped, so the first page after clearing is added.
            if (ProjectPhotos.Any() && (_pageNumber == photosResponse.PageNumber)) return;

            _pageNumber = photosResponse.PageNumber;

            PreparePhotosForDisplay(photosResponse.Photos);
        }

        private void PreparePhotosForDisplay(List<MobilePhoto> photos)
        {
            // ItemId carries the file id used by PhotoSelected and compared by LoadMore. The
            // chevron is shown only for PDF files.
            var displayModelPhotos = photos.Select(c => new DefaultThreeRowDisplayModel
            {
                FirstLabelText = c.FileName,
                PrimaryImageSource = c.ThumbnailUrl,
                SecondLabelText = c.Description,
                ShowChevron = c.SpecialFileType == Core.Entities.Enums.SpecialFileType.PDF,
                ItemId = c.FileOid
            });

            ProjectPhotos.AddRange(displayModelPhotos);

            // If the list is still empty after adding, the label name becomes the no-photos
            // message. A later empty page leaves the label name alone because the list already has
            // items.
            if (!ProjectPhotos.Any())
                LabelName = GetTranslation(nameof(Texts.ThereAreNoPhotosOnThisProjectMessage));
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Resets the view state and paging but keeps the project and label ids.
        /// </summary>
        protected override Task ClearModelData()
        {
            Title = string.Empty;
            LabelName = string.Empty;
            _pageNumber = 0;
            ProjectPhotos.Clear();
            return Task.CompletedTask;
        }

        private async Task NavigateToDisplayPhotoInWebview(int fileOid)
        {
            var pathAndQueries =
                string.Format(CultureInfo.InvariantCulture, "shared/ShowNativeMobilePhoto.aspx?projectoid={0}&fileoid={1}", _projectId, fileOid);

            // Unlike the upload address, this one goes to the modal page as is, without the
            // web-view base address or URL encoding.
            var urlToLoad = ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + pathAndQueries;

            await NavigationHelper.NavigateModalAsync<IPhotoDisplayPageViewModel>(Navigation, urlToLoad, false);
        }

        private async Task NavigateToAttachPhotoInWebview()
        {
            // A label id of -1 sends an empty lid value. For project 42 and label 7 the path is
            // shared/uploadphoto.aspx?projectOID=42&return=nativephotos&lid=7, and with label -1
            // it ends in lid=.
            var labelIdString =_labelId != -1 ? _labelId.ToString() : string.Empty;

            var pathAndQueries = string.Format(CultureInfo.InvariantCulture, "shared/uploadphoto.aspx?projectOID={0}&return={1}&lid={2}", _projectId, "nativephotos", labelIdString);
            var urlToLoad = ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + pathAndQueries);

            await NavigationHelper.NavigateAsync<IAttachPhotoPageViewModel>(Navigation,urlToLoad , false);
        }

        #endregion
    }
}
