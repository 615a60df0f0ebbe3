/*
 * Lets the user review the files and photos attached to a change order and mark each one before
 * signing an approval. TransferredData stores the incoming transfer object, sets the title and
 * flags a rebuild. Load then fills the base class's photo and file lists from it, merges them
 * newest first into ApprovalsMediaDisplayList, and shows the Next toolbar text only while every
 * item is selected. Next opens the signature page modally, and when that page reports success
 * through ReceiveData this page pops itself.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Base;
using SyreRa.UI.Entities.PageModels.Shared;
using MvvmHelpers;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderApprovalFilesPageViewModel : MediaAttachmentsHandlerViewModel, IChangeOrderApprovalFilesPageViewModel
    {
        private ChangeOrderApprovalFilesPageDataTransfer _dataTransfer;

        #region Fields
        private string _nextToolBarItemDisplayText;
        private ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> _allFilesAndPhotosDisplayList;
        private string _pageTitle;
        /// <summary>
        /// Set by each new transfer and cleared once the list is built, so later Load runs keep the
        /// current list and its selection state instead of rebuilding it.
        /// </summary>
        private bool _shouldReload;
        #endregion

        #region Constructors

        public ChangeOrderApprovalFilesPageViewModel(
            IFileDownloadService fileDownloadService,
            IShareFileService shareFileService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(fileDownloadService, shareFileService, analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            Load = BaseCommand.FromTask(() => LoadDataAsync());
            ApprovalsMediaDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>();
            ToggleFileSelectionForApproval = BaseCommand.FromTask<DefaultMediaAttachmentDisplayModel>(u => ToggleFileSelectionForApprovalAsync(u));
            NavigateToApprovalSignaturePage = BaseCommand.FromTask(() => NavigateToApprovalSignaturePageAsync());
        }

        #endregion

        #region Overrides

        public override object TransferredData
        {
            set
            {
                if (!(value is ChangeOrderApprovalFilesPageDataTransfer transferredData)) return;
                // Only a ChangeOrderApprovalFilesPageDataTransfer is accepted; any other value
                // leaves the earlier transfer and title unchanged.
                _shouldReload = true;
                _dataTransfer = transferredData;
                PageTitle = $"{GetTranslation("Approval")} - {transferredData.ChangeOrderTitle}";
            }
        }
        #endregion

        #region Bindable Properties
        public ICommand ToggleFileSelectionForApproval { get; set; }
        /// <summary>
        /// The setter raises a change notification because LoadDataInternalAsync replaces the whole
        /// collection rather than editing it in place.
        /// </summary>
        public ObservableRangeCollection<DefaultMediaAttachmentDisplayModel> ApprovalsMediaDisplayList
        {
            get => _allFilesAndPhotosDisplayList;
            set
            {
                _allFilesAndPhotosDisplayList = value;
                OnPropertyChanged(nameof(ApprovalsMediaDisplayList));
            }
        }
        public string NextToolBarItemDisplayText
        {
            get => _nextToolBarItemDisplayText;
            set
            {
                _nextToolBarItemDisplayText = value;
                OnPropertyChanged(nameof(NextToolBarItemDisplayText));
            }
        }
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        public ICommand NavigateToApprovalSignaturePage { get; }
        #endregion

        #region Methods

        private async Task LoadDataAsync()
        {
            LoadCompleted = false;
            IsBusy = true;

            await LoadDataInternalAsync();
            // All returns true for an empty list, so a change order with no attachments shows Next
            // at once; with three items and one unselected, the text is empty.
            NextToolBarItemDisplayText = ApprovalsMediaDisplayList.All(x => x.IsSelected) ? GetTranslation("Next") : string.Empty;

            LoadCompleted = true;
            IsBusy = false;
        }
        private async Task LoadDataInternalAsync()
        {
            // Returning here keeps the existing list object, so IsSelected flags the user toggled
            // survive a Load that runs again when the page reappears.
            if (!_shouldReload)
            {
                return;
            }

            // PhotoAttachmentDisplayList and FileAttachmentDisplayList, read just below, are the
            // base class lists that this setup call is given the transferred files for.
            SetupFileAndPhotoDisplayList(_dataTransfer.FilesToApprove);

            var allFilesAndPhotos = new System.Collections.Generic.List<DefaultMediaAttachmentDisplayModel>();
            allFilesAndPhotos.AddRange(PhotoAttachmentDisplayList.ToList());
            allFilesAndPhotos.AddRange(FileAttachmentDisplayList.ToList());

            // Ordering files and photos. On this page, we only display it by Added Date
            allFilesAndPhotos = allFilesAndPhotos.OrderByDescending(u => u.UploadedDate).ToList();

            ApprovalsMediaDisplayList = new ObservableRangeCollection<DefaultMediaAttachmentDisplayModel>(allFilesAndPhotos);
            _shouldReload = false;
            await Task.CompletedTask;
        }


        private async Task ToggleFileSelectionForApprovalAsync(DefaultMediaAttachmentDisplayModel selectedFile)
        {
            // Flips the tapped item's flag and then recomputes the Next text with the same
            // all-selected rule used after loading.
            selectedFile.IsSelected = !selectedFile.IsSelected;
            NextToolBarItemDisplayText = ApprovalsMediaDisplayList.All(x => x.IsSelected) ? GetTranslation("Next") : string.Empty;
            await Task.CompletedTask;
        }

        private async Task NavigateToApprovalSignaturePageAsync()
        {
            // ContainsApprovedFiles is always true from this page, so the signature page also
            // sends its success result back here after approving.
            var dataTransfer = new ChangeOrderApprovalSignaturePageDataTransfer
            {
                ChangeOrderId = _dataTransfer.ChangeOrderId,
                ChangeOrderTitle = _dataTransfer.ChangeOrderTitle,
                ContainsApprovedFiles = true
            };

            await NavigationHelper.NavigateModalAsync<IChangeOrderApprovalSignaturePageViewModel>(Navigation, dataTransfer);
        }
        #endregion

        #region Data Communication

        /// <summary>
        /// Acts only when the sender type is the signature page view model and the payload is the
        /// boolean true; any other sender or value is ignored.
        /// </summary>
        public override void ReceiveData<T>(object dataToReceive)
        {
            if (typeof(T) == typeof(IChangeOrderApprovalSignaturePageViewModel) &&
                dataToReceive is bool boolResult &&
                boolResult)
            {
                // Pops this page without animation; the task is not awaited, so ReceiveData
                // returns before the pop finishes.
                NavigationHelper.PopAsync(Navigation, false).ConfigureAwait(false);
            }
        }
        #endregion
    }
}
