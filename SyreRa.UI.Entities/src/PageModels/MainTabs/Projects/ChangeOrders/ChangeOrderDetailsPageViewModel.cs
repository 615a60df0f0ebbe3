using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Constants.Repository;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ChangeOrderServices;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using Newtonsoft.Json;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderDetailsPageViewModel : ChangeOrderBasePageViewModel, IChangeOrderDetailsPageViewModel
    {
		#region Fields
		
		private readonly IChangeOrderRepository _changeOrdersService;
		private readonly ICurrentProjectHelper _currentProjectHelper;

        private int _changeOrderId;
        private bool _isVoidedChangeOrderVisible;
        private ChangeOrderDetailsResponse _changeOrderDetailsResponse;
        private bool _canUserApproveOrDeclineChangeOrder;
        private bool _isPayPalLinkVisible;
        private Core.Entities.Interfaces.Platform.IDevice _device;
        private ChangeOrderItemDisplayModel _voidedChangeOrderDisplayModel;
        private ObservableRangeCollection<ChangeOrderItemDisplayModel> _approvals;
        #endregion Fields
                
        #region Constructors
		        
		public ChangeOrderDetailsPageViewModel(Core.Entities.Interfaces.Platform.IDevice device, IShareFileService shareFileService, 
			IFileDownloadService fileDownloadService, ICurrentProjectHelper currentProjectHelper, IChangeOrderRepository 
			changeOrdersService, IAnalyticsService analyticsService, IMessageDialogService dialogService, 
			IUserDataHelper userDataHelper, INavigationHelper navigationHelper) 
			: base(shareFileService, fileDownloadService, currentProjectHelper, analyticsService, dialogService, userDataHelper, navigationHelper)
        {
			_device = device;
			_changeOrdersService = changeOrdersService;
			_currentProjectHelper = currentProjectHelper;
			
			Load = BaseCommand.FromTask(async () => await LoadDataAsync(ClientConstants.NeedsToRefreshTimeInSeconds));
			Retry = BaseCommand.FromTask(async () => await RetryLoadDataAsync());
			NavigateToNotificationRecipients = BaseCommand.FromTask(async () => await NavigateToNotificationRecipientsAsync());
			DeclineChangeOrder = BaseCommand.FromTask(async () => await NavigateToDeclineChangeOrderReasonPageAsync());
			NavigateToChangeOrderApprovalsPage = BaseCommand.FromTask(async () => await NavigateToChangeOrderApprovalAsync());
			NavigateToPayPalPayment = BaseCommand.FromTask(async () => await NavigateToPayPalPaymentAsync());
			Approvals = new ObservableRangeCollection<ChangeOrderItemDisplayModel>();
 		}
		
		public override object TransferredData {
			set
			{
				if (value is ChangeOrderDetailsPageDataTransfer dataTransfer)
				{
					if (_changeOrderId != dataTransfer.ChangeOrderId)
					{
						DisplayModel.PageTitle = string.Empty;
						LastRefreshTime = DateTime.MinValue;
					}

					_changeOrderId = dataTransfer.ChangeOrderId;
					LocalStorageDocuments = new List<string>()
					{
						ChangeOrderRepositoryConstants.GetChangeOrderDetailsDocument(_changeOrderId),
						ChangeOrderRepositoryConstants.GetChangeOrderDetailsDocument(_changeOrderId),
					};
				}
			}
		}

		#endregion Constructors

        #region Properties

		/// <summary>
		/// This command is used to open the ChangeOrder Notification Recipients page
		/// </summary>
		public ICommand NavigateToNotificationRecipients { get; }
		
		/// <summary>
		/// This property is used to determine if the current user has the ability to approve or reject a change order
		/// pending approval
		/// </summary>
		public bool CanUserApproveOrDeclineChangeOrder
		{
			get => _canUserApproveOrDeclineChangeOrder;
			set
			{
				_canUserApproveOrDeclineChangeOrder = value;
				OnPropertyChanged(nameof(CanUserApproveOrDeclineChangeOrder));
			}
		}

		/// <summary>
		/// This command is used to open the Decline Change Order Reason page
		/// </summary>
		public ICommand DeclineChangeOrder { get; set; }
		
		/// <summary>
		/// This command is used to open the Change Order Approval page
		/// </summary>
		public ICommand NavigateToChangeOrderApprovalsPage { get; }


		/// <summary>
		/// This property is used to determine if the Pay With Pay Pal Portal button should appear on the page for
		/// payment
		/// </summary>
		public bool IsPayPalLinkVisible
		{
			get => _isPayPalLinkVisible;
			set
			{
				_isPayPalLinkVisible = value;
				OnPropertyChanged(nameof(IsPayPalLinkVisible));
			}
		}

		/// <summary>
		/// This command is used to open the PayPal payment screen
		/// </summary>
		public ICommand NavigateToPayPalPayment { get; }

		/// <summary>
		/// This property is used to determine if the voided change order should be visible 
		/// </summary>
		public bool IsVoidedChangeOrderVisible
		{
			get => _isVoidedChangeOrderVisible;
			set
			{
				_isVoidedChangeOrderVisible = value;
				OnPropertyChanged(nameof(IsVoidedChangeOrderVisible));
			}
		}

		/// <summary>
		/// This property is used to with all the information that is transforming from Change Order Response with
		/// Voided status this item is not put into the Change order Approvals list as it's not necessary to be put there 
		/// </summary>
		public ChangeOrderItemDisplayModel VoidedChangeOrderDisplayModel
		{
			get => _voidedChangeOrderDisplayModel;
			set
			{
				_voidedChangeOrderDisplayModel = value;
				OnPropertyChanged(nameof(VoidedChangeOrderDisplayModel));
			}
		}

		/// <summary>
		/// This property is used to with all the information that is transforming from Change Order Response to 
		/// the Change order Approvals list 
		/// </summary>
		public ObservableRangeCollection<ChangeOrderItemDisplayModel> Approvals
		{
			get => _approvals;
			set
			{
				_approvals = value;
				OnPropertyChanged(nameof(Approvals));
			}
		}

		/// <summary>
		/// Every approval request of the change order as loaded, voided ones included.
		/// </summary>
		public List<ChangeOrderApproval> ApprovalList { get; private set; }

        #endregion Properties
    
		#region Methods
		
		private async Task LoadDataAsync(int secondsBeforeRefresh)
		{
			ShowErrorScreen = false;
			IsBusy = true;
			LoadCompleted = false;
			await LoadDataInternalAsync(secondsBeforeRefresh);
			IsBusy = false;
			LoadCompleted = true;

		}

		private async Task RetryLoadDataAsync()
		{
			HideBanner();
			await LoadDataAsync(1);
		}

		private async Task LoadDataInternalAsync(int secondsBeforeRefresh)
		{
			try
			{
				if (NeedsToRefresh(TimeSpan.FromSeconds(secondsBeforeRefresh)))
				{
					DisplayModel.ProjectCurrency = _currentProjectHelper.ProjectCurrencySymbol;

					_changeOrderDetailsResponse = await _changeOrdersService.GetChangeOrderDetails(_changeOrderId);

					if (UserData.CurrentUserType == UserType.Admin && !_changeOrderDetailsResponse.CanUserViewFinancials)
					{
						NavigationHelper.SendDataToModel<IChangeOrderDetailsPageViewModel,IProjectOverviewPageViewModel>(true);
						await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation);
						return;
					}

					SetUIElements();
					
					ShowErrorScreen = false;
					LastRefreshTime = DateTime.UtcNow;
					DisplayModel.IsChangeOrderDetailsVisible = true;
				}
			}
			catch (Exception e)
			{
				DisplayModel.IsChangeOrderDetailsVisible = false;
				ErrorHappened(e);
			}
			finally
			{
				if (_changeOrderDetailsResponse != null)
				{
					SetupFileAndPhotoDisplayList(_changeOrderDetailsResponse.FileAttachmentList);
				}
			}
		}
		
		private void SetUIElements()
		{
			ApprovalList = _changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList;
			
			// There will always be a request list, with at least one ChangeOrderApproval.
			var voidedChangeOrder =
				_changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList?.FirstOrDefault(x =>
					x.Status == ChangeOrderStatusType.Voided);
			
			if (voidedChangeOrder != null)
			{
				IsVoidedChangeOrderVisible = true;
				VoidedChangeOrderDisplayModel =
					voidedChangeOrder.GetApprovalDisplayModel(UserInfo.DateFormat);
			}
			else
			{
				IsVoidedChangeOrderVisible = false;
			}
			// Setting UIElements that are common between Change Order List Page and Change Order ApprovalDetails Page
			SetChangeOrderDetailUIElements(_changeOrderDetailsResponse, true);
			
			// setting up the Approval List and ignoring voided change order with a status of 5
			Approvals =
				new ObservableRangeCollection<ChangeOrderItemDisplayModel>(
					_changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList?.Where(x =>	x.Status != ChangeOrderStatusType.Voided)
						.Select(x => x.GetApprovalDisplayModel(UserInfo.DateFormat)));
			
			var requestListForCoUser = _changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList?.FirstOrDefault(co =>
					co.UserOId == UserInfo.UserOId && co.Status == ChangeOrderStatusType.Requested);
				
			// The user has the ability to approve or reject a change order if the 1) change order is pending
			// approval, and 2) the current user has been requested to approve the change
			CanUserApproveOrDeclineChangeOrder = requestListForCoUser != null;
		
			IsPayPalLinkVisible = _changeOrderDetailsResponse.IsChangeOrderLinkedToPayPal && (
				_changeOrderDetailsResponse.ChangeOrderDetails.Status == ChangeOrderStatusType.PendingReview
				|| _changeOrderDetailsResponse.ChangeOrderDetails.Status == ChangeOrderStatusType.Approved)
				&& UserInfo.CoConUserType == UserType.Client && _changeOrderDetailsResponse.PayPalLink.IsNotBlank();

		}
		
		protected override Task ClearModelData()
		{
			// Details Information
			DisplayModel.Name = DisplayModel.TotalPriceLabelText = DisplayModel.StatusDisplayText = DisplayModel.CreatedDateString =
				DisplayModel.TermsNotes = DisplayModel.PriorCompletionDateString = DisplayModel.NewCompletionDateString = DisplayModel.MemoNotes= 
					DisplayModel.EffectOnCompletionNotes = DisplayModel.ClosingNotes = DisplayModel.CreatedDateString = DisplayModel.IntroNotes = string.Empty;
			DisplayModel.ProjectBasePrice = DisplayModel.TotalAmountIncludingOtherApprovedChangeOrders = 
				DisplayModel.ChangeOrderSubtotalAmount = DisplayModel.ChangeOrderTotalAmount = default;
			DisplayModel.IsSubtotalRowVisible = false;

			return Task.CompletedTask;
		}

		public override void ReceiveData<T>(object dataToReceive)
		{
			if ((typeof(T) == typeof(IChangeOrderDeclineReasonPageViewModel) ||
			     typeof(T) == typeof(IChangeOrderApprovalSignaturePageViewModel)) &&
			    dataToReceive is bool dataToReceiveAsBool)
			{
				LastRefreshTime = DateTime.MinValue;
			}
			
			if(typeof(T) == typeof(IChangeOrderListPageViewModel) && dataToReceive is bool dataToRefresh && dataToRefresh)
			{
				LastRefreshTime = DateTime.MinValue;
			}
		}
	
		private List<SelectableUserDisplayModel> GetSelectableUserDisplayModel(object response)
		{
			var result = new List<SelectableUserDisplayModel>();

			if (response is List<AssignableUser> listOfAssignableUsers)
			{
				result = listOfAssignableUsers
					.Select(user => user.GetSelectableUserDisplayModel()).ToList();
			}

			return result;
		}

		private async Task NavigateToNotificationRecipientsAsync()
		{
			if (_changeOrderDetailsResponse.ChangeOrderDetails.NotificationRecipients.IsEmpty())
				return;

			var dataTransfer = new DefaultOneRowDisplayListPageDataTransfer()
			{
				PageTitle =  GetTranslation("Notifications"),
				ServiceCallMethod = async secondsToRefresh => await Task.FromResult(_changeOrderDetailsResponse.ChangeOrderDetails.NotificationRecipients.OrderBy(x => x.FirstName).ThenBy(x => x.LastName).ToList()),
				DisplayModelConversionMethod = GetSelectableUserDisplayModel,
				PageType = Enums.Shared.DefaultOneRowListPageType.ViewChangeOrderNotificationRecipients,
			};

			await NavigationHelper.NavigateAsync<IDefaultOneRowDisplayListPageViewModel>(Navigation, dataTransfer, true);
		}
		
		private async Task NavigateToDeclineChangeOrderReasonPageAsync()
		{
			if (IsAppOffline)
			{
				await DisplayMessage(GetTranslation("DeviceOffline"),GetTranslation("OfflineMessageForDeclineChangeOrder"));
				return;
			}
			
			await NavigationHelper.NavigateAsync<IChangeOrderDeclineReasonPageViewModel>(Navigation, _changeOrderId, false);
		}

		private async Task NavigateToChangeOrderApprovalAsync()
		{
			if (IsAppOffline)
			{
				await DisplayMessage(GetTranslation("DeviceOffline"),GetTranslation("OfflineMessageForApproveChangeOrder"));
				return;
			}
			
			if (_changeOrderDetailsResponse.FileAttachmentList.IsEmpty())
			{
				await NavigateToChangeOrderApprovalSignaturePageAsync();
			}
			else
			{
				await NavigateToChangeOrderApprovalFilesPageAsync();
			}
			
		}

		private async Task NavigateToChangeOrderApprovalSignaturePageAsync()
		{
			var dataTransfer = new ChangeOrderApprovalSignaturePageDataTransfer()
			{
				ChangeOrderId = _changeOrderId,
				ChangeOrderTitle = _changeOrderDetailsResponse.ChangeOrderDetails.Name,
				ContainsApprovedFiles = false
			};
			await NavigationHelper.NavigateModalAsync<IChangeOrderApprovalSignaturePageViewModel>(Navigation, dataTransfer, false);
		}
		
		private async Task NavigateToChangeOrderApprovalFilesPageAsync()
		{
			var dataTransfer = new ChangeOrderApprovalFilesPageDataTransfer()
			{
				FilesToApprove = _changeOrderDetailsResponse.FileAttachmentList,
				ChangeOrderId = _changeOrderId,
				ChangeOrderTitle = _changeOrderDetailsResponse.ChangeOrderDetails.Name
			};
			await NavigationHelper.NavigateAsync<IChangeOrderApprovalFilesPageViewModel>(Navigation, dataTransfer, false);
		}
		
		private async Task NavigateToPayPalPaymentAsync()
		{
			var approved =
				_changeOrderDetailsResponse.ChangeOrderDetails.ApprovalList.FirstOrDefault(x =>
					x.Status == ChangeOrderStatusType.Requested && x.UserOId == UserInfo.UserOId
					&& UserInfo.CoConUserType == UserType.Client);
			if (approved != null)
			{
				var paymentAlertText = string.Format(GetTranslation("PayPalPayment_ChangeOrder_AlertText"), _currentProjectHelper.ProjectChangeOrderSingularName);
				
				await DisplayMessage(GetTranslation("Oops_Error_Title"),paymentAlertText,GetTranslation("Ok"));
			}
			else
			{
				LastRefreshTime = DateTime.MinValue;
				_device.OpenUri(new Uri(_changeOrderDetailsResponse.PayPalLink));
			}
		}
		#endregion Methods
    }
}
