/*
 * Shows the actual transactions booked against one project accounting code, with their total and
 * the user's currency symbol. Navigation hands in a BudgetActualsDataTransfer naming the project
 * and accounting code, and that must happen before the load or retry command runs. A load fetches
 * the actuals from the financials service only when the list is empty, stale or for a different
 * code, then sorts, maps and totals them. A row tap opens a read-only detail page, and
 * ClearModelData resets everything so the next load starts over.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Financials
{
    public class BudgetActualsPageViewModel : NavigatingViewModel, IBudgetActualsPageViewModel, INavigatingViewModel
    {
        #region - Fields -

        /// <summary>
        /// Accounting code whose actuals are in Actuals. It is set only after a successful load and
        /// reset to -1 by ClearModelData, so a different code forces a refetch.
        /// </summary>
        private int _accountingCodeId;
        private string _pageTitle;
        private IProjectFinancialsHelper _projectFinancialsHelper;
        private readonly IProjectFinancialsService _projectFinancialsService;
        private readonly AutoMapper.IMapper _mapper;
        private decimal _totalAmount;
        /// <summary>
        /// Project and accounting code to load; read unchecked by the load, so it must be set
        /// first.
        /// </summary>
        private BudgetActualsDataTransfer _transferredData;
        private string _userCurrencySymbol;
        #endregion

        #region - Constructors -

        public BudgetActualsPageViewModel(IProjectFinancialsService projectFinancialsService,
                                          IProjectFinancialsHelper projectFinancialsHelper,
                                          IAnalyticsService analyticsService,
                                          IMessageDialogService dialogService,
                                          IUserDataHelper userDataHelper,
                                          INavigationHelper navigationHelper,
                                          AutoMapper.IMapper mapper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _projectFinancialsService = projectFinancialsService;
            _projectFinancialsHelper = projectFinancialsHelper;
            _mapper = mapper;

            // The first load keeps data fetched within the last 300 seconds, while retry passes 1
            // second so it refetches almost every time.
            Load = BaseCommand.FromTask(async () => await LoadDataInternalAsync(300));

            Retry = BaseCommand.FromTask(async () => await LoadDataInternalAsync(1));

            PopOutWhenViewFinancialsPermissionDenied = BaseCommand.FromTask(async () => await PopOutWhenViewFinancialsPermissionDeniedAsync());

            NavigateToBudgetActualDetails = BaseCommand.FromTask<BudgetActualDisplayModel>(async (e) => await NavigateToBudgetActualDetailsAsync(e));

            Actuals = new ObservableRangeCollection<BudgetActualDisplayModel>();
        }

        #endregion

        public override object TransferredData
        {
            set
            {
                // A value of any other type is ignored and the earlier transfer data stays in
                // place.
                if (!(value is BudgetActualsDataTransfer transferData))
                    return;

                _transferredData = transferData;
            }
        }

        #region - Commands and Their Related Fields -

        public ObservableRangeCollection<BudgetActualDisplayModel> Actuals { get; set; }

        public ICommand NavigateToBudgetActualDetails { get; }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public ICommand PopOutWhenViewFinancialsPermissionDenied { get; }

        public ICommand RetryLoadData { get; }

        public decimal TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }

        public string UserCurrencySymbol
        {
            get => _userCurrencySymbol;
            set
            {
                _userCurrencySymbol = value;
                OnPropertyChanged(nameof(UserCurrencySymbol));
            }
        }

        #endregion

        protected override Task ClearModelData()
        {
            _transferredData = null;
            _accountingCodeId = -1;
            Actuals.Clear();

            return ResetUIAsync();
        }

        /// <summary>
        /// Simplifies to: the list is empty, or NeedsToRefresh reports data older than the given
        /// span, or the transferred accounting code differs from the one last loaded.
        /// </summary>
        private bool IsRefreshRequired(int secondsToRefresh)
            => !(Actuals.Any() && !NeedsToRefresh(TimeSpan.FromSeconds(secondsToRefresh))) ||
               _accountingCodeId != _transferredData.AccountingCodeId;

        private async Task LoadDataInternalAsync(int secondsToRefresh)
        {
            try
            {
                string actualAmountText = NavigatingViewModel.GetTranslation("ActualAmount");
                // The title is rebuilt on every call, even when cached data is kept.
                PageTitle = $"{actualAmountText} - {_transferredData.AccountingCodeDisplayName}";

                if (IsRefreshRequired(secondsToRefresh))
                {
                    IsBusy = true;

                    LoadCompleted = false;
                    // Cleared before the await so rows from the previous code are not shown while
                    // the request runs.
                    Actuals.Clear();

                    var actualsResponse = await _projectFinancialsService.GetBudgetActuals(_transferredData.ProjectId,
                                                                                           _transferredData.AccountingCodeId);

                    if (actualsResponse?.BudgetActuals == null)
                    {
                        //Hiding Error Screen while loading is intentional and to avoid weird user experience since we set this flag as true in the "catch" block.
                        ShowErrorMessage("Please check your connection or try again later.");
                        // The finally block still runs, so IsBusy and LoadCompleted are reset even
                        // on this early return.
                        return;
                    }

                    //Property update start

                    TotalAmount = actualsResponse.BudgetActuals.Sum(i => i.Amount);
                    // When ContractorUserInfo is null, the fixed pattern is used to format
                    // transaction dates.
                    string dateFormat = ContractorUserInfo?.DateFormat.GetEnumDescription() ?? "ddd, MMM dd, yyyy";

                    // Newest transactions come first, and ReplaceRange fills the collection in one
                    // update instead of adding rows one by one.
                    Actuals.ReplaceRange(actualsResponse.BudgetActuals.OrderByDescending(i => i.TransactionDate)
                                                                      .Select(i => i.ConvertToDisplayModel(_mapper, dateFormat))
                                                                      .ToList());
                    UserCurrencySymbol = _projectFinancialsHelper.UserCurrencySymbol;
                    LastRefreshTime = DateTime.UtcNow; //For showing refresh time bottom of this screen.
                    ShowErrorScreen = false;

                    //Property update end

                    _accountingCodeId = _transferredData.AccountingCodeId;
                }
            }
            catch (Exception e)
            {
                ErrorHappened(e);
                ShowErrorScreen = true;
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        private async Task NavigateToBudgetActualDetailsAsync(BudgetActualDisplayModel selectedDisplayModel)
        {
            // Taps are ignored while a load is in progress.
            if (IsBusy || selectedDisplayModel == null)
                return;

            // The detail page gets the currency symbol through the display model itself, so it is
            // set before navigating.
            selectedDisplayModel.CurrencySymbol = UserInfo.ContractorUserCurrencySymbol;

            await NavigationHelper.NavigateToReadOnlyPageAsync(Navigation, selectedDisplayModel);
            await Task.CompletedTask;
        }

        private async Task PopOutWhenViewFinancialsPermissionDeniedAsync()
        {
            // The flag is sent before popping, so the overview page model already holds it when it
            // is shown again.
            NavigationHelper.SendDataToModel<IBudgetActualsPageViewModel, IProjectOverviewPageViewModel>(true);
            await NavigationHelper.PopToAsync<IProjectOverviewPageViewModel>(Navigation, false);
        }

        private async Task ResetUIAsync()
        {
            // Clears the values shown in the header so the next page does not briefly display the
            // previous code's data.
            TotalAmount = decimal.Zero;
            PageTitle = UserCurrencySymbol = string.Empty;

            await Task.CompletedTask;
        }

        #region - Explicit Interface Implementations -

        /// <summary>
        /// Explicit interface member that reads and writes the inherited IsBusy, so busy state set
        /// through the interface matches the page's own.
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            get => IsBusy;
            set => IsBusy = value;
        }

        #endregion
    }
}
