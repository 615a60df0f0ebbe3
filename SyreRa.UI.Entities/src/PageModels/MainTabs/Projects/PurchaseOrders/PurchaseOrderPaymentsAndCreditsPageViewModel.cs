/*
 * Shows a list of purchase order payments or credits that arrives through navigation data, newest
 * first, together with the current project's currency symbol. The TransferredData setter stores
 * the list and the page title. The Load or Retry command then sorts the stored list by payment
 * date and turns each entry into a two-row amount display row. ClearModelData empties the rows and
 * the title. TransferredData must be set before Load runs, because loading only reads the stored
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmHelpers;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.PurchaseOrders
{
	public class PurchaseOrderPaymentsAndCreditsPageViewModel : NavigatingViewModel, IPurchaseOrderPaymentsAndCreditsPageViewModel
	{
		/// <summary>
		/// Holds the list received through TransferredData; each load replaces it with a copy
		/// sorted by date.
		/// </summary>
		private List<PurchaseOrderPayment> _purchaseOrderPaymentsOrCredits;
		private readonly ICurrentProjectHelper _currentProjectHelper;
		private string _currencySymbol;
		private string _pageTitle;

		public PurchaseOrderPaymentsAndCreditsPageViewModel(
			ICurrentProjectHelper currentProjectHelper,
			IAnalyticsService analyticsService,
			IMessageDialogService dialogService,
			IUserDataHelper userDataHelper,
			INavigationHelper navigationHelper)
			: base(analyticsService, dialogService, userDataHelper, navigationHelper)
		{
			// Load and Retry share one command because loading only re-sorts data already held in
			// memory.
			Load = Retry = Commands.BaseCommand.FromTask(async () => await LoadDataAsync(), null);

			PaymentsOrCreditsDisplayList = new ObservableRangeCollection<DefaultTwoRowAmountDisplayModel>();

			_currentProjectHelper = currentProjectHelper;
		}

		public ObservableRangeCollection<DefaultTwoRowAmountDisplayModel> PaymentsOrCreditsDisplayList { get; set; }

		public string CurrencySymbol
		{
			get => _currencySymbol;
			set
			{
				_currencySymbol = value;
				OnPropertyChanged(nameof(CurrencySymbol));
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

		public override object TransferredData
		{
			set
			{
				// Data of any other type is ignored, so the previous list and title stay as they
				// were.
				if (!(value is PurchaseOrderPaymentsAndCreditsDataTransfer dataTransfer))
				{
					return;
				}

				_purchaseOrderPaymentsOrCredits = dataTransfer.PaymentOrCreditList;
				PageTitle = dataTransfer.PageTitle;
			}
		}

		/// <summary>
		/// This explicit interface implementation passes the navigation interface's IsBusy through
		/// to the base property.
		/// </summary>
		bool INavigatingViewModel.IsBusy
		{
			get => base.IsBusy;
			set => base.IsBusy = value;
		}

		protected override Task ClearModelData()
		{
			return ResetUIAsync();
		}

		private async Task ResetUIAsync()
		{
			PaymentsOrCreditsDisplayList.Clear();
			PageTitle = string.Empty;
			await Task.CompletedTask;
		}

		private async Task LoadDataAsync()
		{
			LoadCompleted = false;
			IsBusy = true;

			// Sorts newest first: payments dated 5 March and 20 March are listed with 20 March on
			// top. OrderByDescending is stable, so payments with equal dates keep the order they
			// arrived in.
			_purchaseOrderPaymentsOrCredits = _purchaseOrderPaymentsOrCredits.OrderByDescending(x => x.PaymentDate).ToList();
			// ReplaceRange swaps the whole contents of the list in one step instead of adding rows
			// one by one.
			PaymentsOrCreditsDisplayList.ReplaceRange(_purchaseOrderPaymentsOrCredits.Select(GetDisplayModel));

			CurrencySymbol = _currentProjectHelper.ProjectCurrencySymbol;

			LoadCompleted = true;
			IsBusy = false;
			await Task.CompletedTask;
		}

		/// <summary>
		/// The top row is the payment date, formatted with the user's date format. The second row
		/// is the notes, and the payment id is carried as ItemId.
		/// </summary>
		private DefaultTwoRowAmountDisplayModel GetDisplayModel(PurchaseOrderPayment payment)
		{
			return new DefaultTwoRowAmountDisplayModel
			{
				PrimaryText = DateTimeExtensions.ToString(payment.PaymentDate, UserInfo.DateFormat, true),
				SecondaryText = payment.Notes,
				Amount = payment.Amount,
				ItemId = payment.PurchaseOrderPaymentId
			};
		}
	}
}
