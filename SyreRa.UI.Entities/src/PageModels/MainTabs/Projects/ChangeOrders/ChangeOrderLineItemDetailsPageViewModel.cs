/*
 * Shows one change order line item using data handed over by navigation. TransferredData stores
 * the payload and builds the page title. Later, the shared Load/Retry command copies the item's
 * price, allowance and difference into bindable properties, builds its display model, and picks
 * label texts based on the project's financial structure. The payload must arrive before the
 * command runs, because loading reads it without a null check. Each property setter raises a
 * change notification so bindings update.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderLineItemDetailsPageViewModel : NavigatingViewModel, IChangeOrderLineItemDetailsPageViewModel
    {
        /// <summary>
        /// Payload kept from TransferredData and read only when the load command runs.
        /// </summary>
        private ChangeOrderLineItemDetailsPageDataTransfer _dataTransfer;
        private ChangeOrderLineItemDisplayModel _lineItemDisplay;
        private decimal _clientPriceOrRevisedBudget;
        private decimal _allowanceOrBudget;
        private decimal _differenceAmount;
        private string _allowanceOrBudgetDisplayText;
        private string _clientPriceOrRevisedBudgetDisplayText;
        private string _projectCurrency;
        private string _pageTitle;

        private readonly ICurrentProjectHelper _currentProjectHelper;
        public ChangeOrderLineItemDetailsPageViewModel(ICurrentProjectHelper currentProjectHelper,
                                                       IAnalyticsService analyticsService,
                                                       IMessageDialogService dialogService,
                                                       IUserDataHelper userDataHelper,
                                                       INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            // Load and Retry are the same command, so a retry repeats the whole load from the
            // stored payload.
            Load = Retry = BaseCommand.FromTask(() => LoadDataAsync());
        }

        public override object TransferredData
        {
            set
            {
                // Other payload types are ignored, leaving the title and the payload unchanged.
                if (value is not ChangeOrderLineItemDetailsPageDataTransfer dataTransfer)
                    return;

                // With a singular name of "Change Order" and a translation of "Line Item", the
                // title reads "Change Order Line Item".
                PageTitle = _currentProjectHelper.ProjectChangeOrderSingularName + " " + GetTranslation("Line_Item", false);
                _dataTransfer = dataTransfer;
            }
        }

        public ChangeOrderLineItemDisplayModel LineItemDisplay
        {
            get => _lineItemDisplay;
            set
            {
                _lineItemDisplay = value;
                OnPropertyChanged("LineItemDisplay");
            }
        }
        public decimal ClientPriceOrRevisedBudget
        {
            get => _clientPriceOrRevisedBudget;
            set
            {
                _clientPriceOrRevisedBudget = value;
                OnPropertyChanged("ClientPriceOrRevisedBudget");
            }
        }
        public decimal AllowanceOrBudget
        {
            get => _allowanceOrBudget;
            set
            {
                _allowanceOrBudget = value;
                OnPropertyChanged("AllowanceOrBudget");
            }
        }
        public decimal DifferenceAmount
        {
            get => _differenceAmount;
            set
            {
                _differenceAmount = value;
                OnPropertyChanged("DifferenceAmount");
            }
        }

        public string AllowanceOrBudgetDisplayText
        {
            get => _allowanceOrBudgetDisplayText;
            set
            {
                _allowanceOrBudgetDisplayText = value;
                OnPropertyChanged("AllowanceOrBudgetDisplayText");
            }
        }

        public string ClientPriceOrRevisedBudgetDisplayText
        {
            get => _clientPriceOrRevisedBudgetDisplayText;
            set
            {
                _clientPriceOrRevisedBudgetDisplayText = value;
                OnPropertyChanged("ClientPriceOrRevisedBudgetDisplayText");
            }
        }

        public string ProjectCurrency
        {
            get => _projectCurrency;
            set
            {
                _projectCurrency = value;
                OnPropertyChanged("ProjectCurrency");
            }
        }

        public string PageTitle { get => _pageTitle; set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); } }

        /// <summary>
        /// Nothing is reset here, so the values from the last load stay until the next load
        /// replaces them.
        /// </summary>
        protected override Task ClearModelData()
        {  
            return Task.CompletedTask;
        }

        private async Task LoadDataAsync()
        {
            // LoadCompleted stays false while IsBusy is set, so bindings see the page as loading
            // until every value below has been assigned.
            IsBusy = true;
            LoadCompleted = false;
            ProjectCurrency = _currentProjectHelper.ProjectCurrencySymbol;

            // The display model comes from an extension on the line item. The three amounts below
            // are copied as given, with no arithmetic done here.
            LineItemDisplay = _dataTransfer.LineItemDetailToShow.GetChangeOrderLineItemDisplayModel();
            // Price always feeds ClientPriceOrRevisedBudget whatever the structure; only the label
            // chosen below changes.
            ClientPriceOrRevisedBudget = _dataTransfer.LineItemDetailToShow.Price;
            AllowanceOrBudget = _dataTransfer.LineItemDetailToShow.Allowance;
            DifferenceAmount = _dataTransfer.LineItemDetailToShow.Difference;

            // Cost-plus projects label the two amounts as client price and allowance. Every other
            // structure labels the same values as revised budget and budget.
            if (_dataTransfer.ProjectFinancialStructure == Core.Entities.Enums.ProjectFinancialStructure.CostPlus)
            {
                ClientPriceOrRevisedBudgetDisplayText = GetTranslation("Client_Price", false);
                AllowanceOrBudgetDisplayText = GetTranslation("Allowance", false);
            }
            else { 
                ClientPriceOrRevisedBudgetDisplayText = GetTranslation("RevisedBudget", false);
                AllowanceOrBudgetDisplayText = GetTranslation("Budget", false);
            }
            
            LoadCompleted = true;
            IsBusy = false;
            // The method does no asynchronous work; this await completes immediately.
            await Task.CompletedTask;

        }
    }
}
