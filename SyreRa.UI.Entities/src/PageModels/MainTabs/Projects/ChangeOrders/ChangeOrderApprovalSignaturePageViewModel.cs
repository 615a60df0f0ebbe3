/*
 * Collects a signature for a change order and submits the approval. TransferredData resets the
 * stored signature and the toolbar text, and records the change order id, the title and whether
 * the flow came from the files page. The signature view passes its contents through
 * StoreSignatureContents, which shows the Approve text only for a non-blank signature.
 * ApproveChangeOrder sends the id, the current project id and the signature to the change orders
 * service. On success it notifies the details page, closes this modal page and, in the files flow,
 * notifies the files page as well.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderApprovalSignaturePageViewModel : NavigatingViewModel, IChangeOrderApprovalSignaturePageViewModel
    {
        #region Fields
        private int _changeOrderId;
        private string _pageTitle;
        private string _signatureContents;
        private string _approveToolbarText;
        private bool _containsApprovedFiles;

        private IChangeOrdersService _changeOrdersService;
        private ICurrentProjectHelper _currentProjectHelper;
        private IValidationHelper _validationHelper;
        #endregion

        #region Constructors

        public ChangeOrderApprovalSignaturePageViewModel(
            IValidationHelper validationHelper,
            ICurrentProjectHelper currentProjectHelper,
            IChangeOrdersService changeOrdersService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _validationHelper = validationHelper;
            _changeOrdersService = changeOrdersService;
            _currentProjectHelper = currentProjectHelper;
            Load = BaseCommand.FromTask(() => LoadDataAsync());
            ApproveChangeOrder = BaseCommand.FromTask(() => ApproveChangeOrderAsync());
            StoreSignatureContents = BaseCommand.FromTask<string>(u => StoreSignatureContentsAsync(u));
            DisableApproveToolbar = BaseCommand.FromTask(() => DisableApproveToolbarAsync());
        }
        #endregion

        #region Overrides

        public override object TransferredData
        {
            set
            {
                if (!(value is ChangeOrderApprovalSignaturePageDataTransfer transferredData)) return;
                // Clearing the signature here means a reused instance starts each approval with no
                // signature and the Approve text hidden.
                _signatureContents = string.Empty;
                _containsApprovedFiles = transferredData.ContainsApprovedFiles;
                _changeOrderId = transferredData.ChangeOrderId;

                PageTitle = $"{GetTranslation("Approval")} - {transferredData.ChangeOrderTitle}";
                ApproveToolbarText = string.Empty;
            }
        }
        protected override async Task ClearModelData() => await Task.CompletedTask;
        #endregion

        #region Bindable Properties
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        public ICommand ApproveChangeOrder { get; }
        public ICommand StoreSignatureContents { get; }
        public ICommand DisableApproveToolbar { get; }
        public string ApproveToolbarText
        {
            get => _approveToolbarText;
            set
            {
                _approveToolbarText = value;
                OnPropertyChanged(nameof(ApproveToolbarText));
            }
        }
        #endregion

        #region Methods

        private async Task LoadDataAsync()
        {
            LoadCompleted = true;
            IsBusy = false;
            // Recomputes the toolbar text from whatever signature is stored, so it stays in step
            // when Load runs again.
            ApproveToolbarText = !_signatureContents.IsBlank() ? GetTranslation("Approve") : string.Empty;
            await Task.CompletedTask;
        }


        private async Task ApproveChangeOrderAsync()
        {
            try
            {
                // A blank signature returns before any service call; the finally block still runs,
                // leaving IsBusy false and LoadCompleted true.
                if (_signatureContents.IsBlank()) return;
                IsBusy = true;
                LoadCompleted = false;
                var result = await _changeOrdersService.ApproveChangeOrderAsync(_changeOrderId, _currentProjectHelper.ProjectId, _signatureContents);
                // A result flagged ValidationError shows the validation helper's default message
                // instead of navigating, and the stored signature is kept.
                if (!result.ValidationError)
                {
                    _signatureContents = string.Empty;
                    // The details page is notified before the pop, then this modal closes, and
                    // only after that is the files page told to pop itself, so the two pages leave
                    // the stack in that order.
                    NavigationHelper.SendDataToModel<IChangeOrderApprovalSignaturePageViewModel, IChangeOrderDetailsPageViewModel>(true);
                    await NavigationHelper.PopAsync(Navigation, false);
                    if (_containsApprovedFiles) NavigationHelper.SendDataToModel<IChangeOrderApprovalSignaturePageViewModel, IChangeOrderApprovalFilesPageViewModel>(true);
                }
                else
                {
                    var errorModel = _validationHelper.GetDefaultErrorMessage();
                    await DisplayMessage(errorModel.Title, errorModel.Content, GetTranslation("Ok"));
                }
            }
            catch (System.Exception e)
            {
                // Any exception from the service call or the navigation is turned into a title and
                // content by the validation helper and shown with an Ok button.
                var errorModel = _validationHelper.GetExceptionErrorMessage(e);
                await DisplayMessage(errorModel.Title, errorModel.Content, GetTranslation("Ok"));
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }

        }

        private async Task StoreSignatureContentsAsync(string contents)
        {
            // For example, a non-blank signature string shows the translated Approve text, while
            // an empty or blank one sets the text to an empty string.
            ApproveToolbarText = !contents.IsBlank() ? GetTranslation("Approve") : string.Empty;
            _signatureContents = contents;
            await Task.CompletedTask;
        }
        private async Task DisableApproveToolbarAsync()
        {
            // Clears only the toolbar text; _signatureContents is left as it was.
            ApproveToolbarText = string.Empty;
            await Task.CompletedTask;
        }
        #endregion
    }
}
