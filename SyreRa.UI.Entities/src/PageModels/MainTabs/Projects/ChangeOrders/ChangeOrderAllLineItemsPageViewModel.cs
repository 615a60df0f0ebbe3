/*
 * Shows a change order's line items as a list of display rows. The previous page hands over a
 * List<ChangeOrderLineItem> through TransferredData, which only stores it. The Load command then
 * clears the bound collection and maps each stored item into one ChangeOrderLineItemDisplayModel
 * row. The currency symbol is read live from the current project helper, not from the transferred
 * items.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderAllLineItemsPageViewModel : NavigatingViewModel, IChangeOrderAllLineItemsPageViewModel
    {
        #region Fields
        private List<ChangeOrderLineItem> _lineItemsList;
        private string _projectCurrencySymbol;

        private ICurrentProjectHelper _currentProjectHelper;
        #endregion

        #region Constructors

        public ChangeOrderAllLineItemsPageViewModel(
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;
            LineItemsList = new ObservableRangeCollection<ChangeOrderLineItemDisplayModel>();
            Load = BaseCommand.FromTask(() => LoadDataAsync());
        }

        #endregion


        #region Overrides

        public override object TransferredData
        {
            set
            {
                // Any value that is not a List<ChangeOrderLineItem> is ignored, and the list
                // stored earlier stays in place.
                if (!(value is List<ChangeOrderLineItem> lineItemsList)) return;

                _lineItemsList = lineItemsList;
            }
        }
        #endregion

        #region Bindable Properties
        public ObservableRangeCollection<ChangeOrderLineItemDisplayModel> LineItemsList { get; }
        /// <summary>
        /// Read from the shared project helper on each get, so it reflects whichever project is
        /// current when the binding refreshes.
        /// </summary>
        public string ProjectCurrencySymbol => _currentProjectHelper.ProjectCurrencySymbol;
        #endregion

        #region Methods

        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            // Clearing first stops repeated loads from stacking rows: without it, loading a
            // three-item list twice would show six rows.
            LineItemsList.Clear();

            // TransferredData must have been set before Load runs, because the stored list is
            // passed straight to Select.
            await PrepareLineItemsToDisplay(_lineItemsList);

            IsBusy = false;
            LoadCompleted = true;
            await Task.CompletedTask;
        }

        protected override async Task ClearModelData()
        {
            LineItemsList.Clear();
            await Task.CompletedTask;
        }

        private async Task PrepareLineItemsToDisplay(List<ChangeOrderLineItem> lineItemsList)
        {
            // Name fills the second label, Category the third and Price the amount, ItemId carries
            // the line item id, and every row shows a chevron; AddRange adds the whole mapped
            // batch in one call.
            LineItemsList.AddRange(lineItemsList.Select(lineItem => new ChangeOrderLineItemDisplayModel
            {
                SecondLabelText = lineItem.Name,
                ItemId = lineItem.ChangeOrderLineItemId,
                ThirdLabelText = lineItem.Category,
                ShowChevron = true,
                LineItemAmount = lineItem.Price
            }).ToList());

            await Task.CompletedTask;
        }
        #endregion
    }
}
