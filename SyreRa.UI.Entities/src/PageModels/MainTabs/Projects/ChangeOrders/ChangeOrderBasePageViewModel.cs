/*
 * Fills a change-order display model from a details response and keeps its totals rows consistent.
 * SetChangeOrderDetailUIElements stores the response, copies the shared fields and totals, then
 * takes one of two branches: read-only details with formatted date strings, or an editable form
 * with nullable dates and accounting and decline options. It then rebuilds the line-item list.
 * CalculateAndUpdateTotals recomputes subtotal, tax and total on a details object and refreshes
 * the same totals fields. The stored response is shared state read by the totals code and by
 * line-item navigation, so SetChangeOrderDetailUIElements has to run before either of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.PageModels.Shared;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using static SyreRa.Components.MarkupExtensions.TranslateExtension;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderBasePageViewModel : MediaAttachmentsHandlerViewModel, IChangeOrderBasePageViewModel
    {
        #region Fields

        readonly ICurrentProjectHelper _currentProjectHelper;

        /// <summary>
        /// Null until SetChangeOrderDetailUIElements stores it. SetExtraChargeAndTotalsUIElements
        /// dereferences it without a check, while line-item navigation returns early when it is
        /// null.
        /// </summary>
        ChangeOrderDetailsResponse _changeOrderDetailsResponse;

        #endregion

        #region Properties

        public ICommand NavigateToChangeOrderLineItemDetailsPage { get; }

        ChangeOrderDetailsDisplayModel _displayModel;
        public ChangeOrderDetailsDisplayModel DisplayModel
        {
            get => _displayModel;

            set
            {
                _displayModel = value;
                OnPropertyChanged(nameof(DisplayModel));
            }
        }

        #endregion

        #region Constructors

        public ChangeOrderBasePageViewModel(IShareFileService shareFileService, IFileDownloadService fileDownloadService,
            ICurrentProjectHelper currentProjectHelper,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(fileDownloadService, shareFileService, analyticsService, dialogService, userDataHelper,
                navigationHelper)
        {
            _currentProjectHelper = currentProjectHelper;

            DisplayModel = new ChangeOrderDetailsDisplayModel();
            // The command parameter is the tapped line item, passed straight to the async
            // navigation method.
            NavigateToChangeOrderLineItemDetailsPage = BaseCommand.FromTask<ChangeOrderLineItemDisplayModel>(async (u) => await NavigateToChangeOrderLineItemDetailsPageAsync(u));

            // Starts as an empty collection so bindings have a list before data arrives;
            // SetupLineItemsToDisplay later replaces it with a new instance.
            DisplayModel.ChangeOrderLineItemList = new ObservableRangeCollection<ChangeOrderLineItemDisplayModel>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// When isFromChangeOrderDetails is true, the page shows read-only details formatted as
        /// strings. When it is false, the values fill an add/edit form.
        /// </summary>
        protected void SetChangeOrderDetailUIElements(ChangeOrderDetailsResponse changeOrderDetailsResponse, bool isFromChangeOrderDetails)
        {
            // Must be stored before the totals call below, which reads ProjectFinancialStructure
            // and ProjectBasePrice from this field.
            _changeOrderDetailsResponse = changeOrderDetailsResponse;

            var changeOrderDetails = changeOrderDetailsResponse.ChangeOrderDetails;
            // Navigation later reads line items back through GetChangeOrderDetailsToAddOrEdit, so
            // the details must be handed over here.
            DisplayModel.SetChangeOrderDetailsToAddOrEdit(changeOrderDetails);

            DisplayModel.EffectOnCompletionNotes = changeOrderDetails.EffectOnCompletionDateNotes;

            DisplayModel.Name = changeOrderDetails.Name;
            DisplayModel.MemoNotes = changeOrderDetails.InternalMemoNotes;
            DisplayModel.TermsNotes = changeOrderDetails.TermsNotes;
            DisplayModel.IntroNotes = changeOrderDetails.IntroNotes;
            DisplayModel.ClosingNotes = changeOrderDetails.ClosingNotes;

            DisplayModel.ContractorOtherInfo = changeOrderDetails.ContractorOtherInfo;

            SetExtraChargeAndTotalsUIElements(changeOrderDetails);

            DisplayModel.TotalFromCurrentChangeOrderLabelText = string.Format(GetValue($"TotalFromThisChangeOrder"), _currentProjectHelper.ProjectChangeOrderSingularName);
            // Only the InternalContractorEstimates structure shows a base price row. The same test
            // picks the labels and header below.
            DisplayModel.IsProjectBasePriceVisible = changeOrderDetailsResponse.ProjectFinancialStructure == ProjectFinancialStructure.InternalContractorEstimates;
            DisplayModel.IsOtherApprovedChangeOrdersRowVisible = !changeOrderDetails.OtherApprovedChangeOrderNames.IsEmpty();
            DisplayModel.OtherApprovedChangeOrderAmount = changeOrderDetails.OtherApprovedChangeOrderAmount;

            DisplayModel.ProjectBasePrice = changeOrderDetailsResponse.ProjectBasePrice;

            if (changeOrderDetailsResponse.ProjectFinancialStructure == ProjectFinancialStructure.InternalContractorEstimates)
            {
                // Under this structure the label texts come from the server response rather than
                // from translations.
                DisplayModel.ProjectBasePriceLabelText = changeOrderDetailsResponse.ProjectBasePriceLabel;
                DisplayModel.TotalPriceLabelText = changeOrderDetailsResponse.ProjectTotalPriceLabel;
                DisplayModel.ChangeOrderTotalsHeader = GetTranslation("EffectOnContractTotal", true);
            }
            else
            {
                DisplayModel.TotalPriceLabelText = string.Format(GetValue($"TotalFromAllChangeOrders"), _currentProjectHelper.ProjectChangeOrdersPluralName)
                                                   ?? "";

                // The header is upper-cased with the invariant culture. If the singular name is
                // "Change Order" and the translation is "Totals", the header becomes "CHANGE ORDER
                // TOTALS".
                DisplayModel.ChangeOrderTotalsHeader = $"{_currentProjectHelper.ProjectChangeOrderSingularName} {GetTranslation("Totals")}".ToUpperInvariant();
            }

            DisplayModel.OtherApprovedChangeOrderNames = changeOrderDetails.OtherApprovedChangeOrderNames;
            DisplayModel.OtherApprovedChangeOrdersText = GetTranslation("OtherApproved") + " " + _currentProjectHelper.ProjectChangeOrdersPluralName;

            if (isFromChangeOrderDetails)
            {
                // Only contractor users see recipients. With 3 recipients the label reads
                // "<View_Notifications text> (3)".
                DisplayModel.AreNotificationRecipientsVisible = UserInfo.CoConUserType == UserType.Contractor;
                DisplayModel.HasNotificationRecipients = changeOrderDetails.NotificationRecipients.Any();
                DisplayModel.ViewNotificationsLabelText = $"{GetValue("View_Notifications")} ({changeOrderDetails.NotificationRecipients.Count})";

                // CalculateAndUpdateTotals makes the total equal to subtotal plus tax, so with
                // zero tax the subtotal row would repeat the total.
                DisplayModel.IsSubtotalRowVisible = changeOrderDetails.TaxAmount != 0;

                DisplayModel.ChangeOrderStatus = changeOrderDetails.Status;
                SetChangeOrderDetailsStatusText(changeOrderDetails);

                SetDetailsPageTitle(changeOrderDetails.Name);

                // MinDateValue marks an unset date. In details mode it becomes an empty string;
                // the created date has no such check.
                DisplayModel.ContractDateString = changeOrderDetails.ContractDate == GlobalAppConstants.MinDateValue ? string.Empty : changeOrderDetails.ContractDate.ToString(UserInfo.DateFormat, true);
                DisplayModel.CreatedDateString = changeOrderDetails.CreatedDate.ToString(UserInfo.DateFormat, true);

                DisplayModel.NewCompletionDateString = changeOrderDetails.NewSubstantialCompletionDate == GlobalAppConstants.MinDateValue ? string.Empty
                    : changeOrderDetails.NewSubstantialCompletionDate.ToString(UserInfo.DateFormat, true);
                DisplayModel.PriorCompletionDateString = changeOrderDetails.PriorSubstantialCompletionDate == GlobalAppConstants.MinDateValue ? string.Empty
                    : changeOrderDetails.PriorSubstantialCompletionDate.ToString(UserInfo.DateFormat, true);

                // Memo notes show only when they are non-empty and the user is not a homeowner.
                DisplayModel.IsMemoNotesVisible = !changeOrderDetails.InternalMemoNotes.IsEmpty() && UserInfo.CoConUserType != UserType.Homeowner;
            }
            else
            {
                DisplayModel.CanLinkCOToAccountingSystem = changeOrderDetails.AccountingConfig.CanLinkCOToAccountingSystem;
                DisplayModel.IsCOLinkedToAccountingSystem = changeOrderDetails.AccountingConfig.IsCOLinkedToAccountingSystem;
                // The accounting system's display name is upper-cased with the current culture and
                // inserted into the translated header format.
                DisplayModel.LinkToAccountingSystemHeaderText = string.Format(GetTranslation("LinkCOToAccountingSystemHeaderText", true),
                    changeOrderDetails.AccountingConfig.AccountingSystemDisplayName.ToUpper(CultureInfo.CurrentCulture));

                DisplayModel.ClearChoicesWhenCODeclined = changeOrderDetails.ClearChoicesWhenDeclined;
                DisplayModel.ClearChoicesWhenCODeclinedHeaderText =
                    string.Format(GetTranslation("ClearChoicesWhenCOIsDeclinedHeaderText", true),
                        _currentProjectHelper.ProjectChangeOrderSingularName.ToUpper(CultureInfo.CurrentCulture));

                DisplayModel.PayPalEmail = changeOrderDetails.PayPalEmail;
                // In edit mode the MinDateValue marker becomes null, so the date pickers start
                // empty.
                DisplayModel.ContractDate = changeOrderDetails.ContractDate == GlobalAppConstants.MinDateValue ? null
                    : changeOrderDetails.ContractDate;
                DisplayModel.NewCompletionDate = changeOrderDetails.NewSubstantialCompletionDate == GlobalAppConstants.MinDateValue ? null
                    : changeOrderDetails.NewSubstantialCompletionDate;
                DisplayModel.PriorCompletionDate = changeOrderDetails.PriorSubstantialCompletionDate == GlobalAppConstants.MinDateValue ? null
                    : changeOrderDetails.PriorSubstantialCompletionDate;
            }
            // Runs in both modes, after all other fields are set.
            SetupLineItemsToDisplay(changeOrderDetails.ChangeOrderLineItemList);
        }

        /// <summary>
        /// Each line item is mapped through GetChangeOrderLineItemDisplayModel. The collection is
        /// replaced as a whole instead of being cleared and refilled.
        /// </summary>
        protected void SetupLineItemsToDisplay(List<ChangeOrderLineItem> lineItemsList)
        {
            var changeOrderLineItems = new List<ChangeOrderLineItemDisplayModel>();
            changeOrderLineItems = lineItemsList.Select(lineItem => lineItem.GetChangeOrderLineItemDisplayModel()).ToList();
            DisplayModel.ChangeOrderLineItemList = new ObservableRangeCollection<ChangeOrderLineItemDisplayModel>(changeOrderLineItems);
        }

        protected void SetDetailsPageTitle(string changeOrderName)
        {
            // The result has the form "<change order name> - <project name>".
            DisplayModel.PageTitle = changeOrderName + " - " + _currentProjectHelper.ProjectName;
        }

        protected void SetChangeOrderDetailsStatusText(ChangeOrderDetails changeOrderDetails)
        {
            // The invoice info is added in parentheses only when it is not empty. For example,
            // "INV-12" gives "<status text> (INV-12)".
            DisplayModel.StatusDisplayText = changeOrderDetails.Status.GetChangeOrderStatusStringFromEnum() +
                                             (changeOrderDetails.InvoiceNumberInfo.IsEmpty() ? string.Empty : " (" + changeOrderDetails.InvoiceNumberInfo + ")");
        }

        /// <summary>
        /// Writes the new values into the passed details object, then refreshes the display. For
        /// example, line-item differences of 100 and 50, an extra charge of 25 and a tax rate of 8
        /// give a sum of 150, a subtotal of 175, tax of 14 and a total of 189.
        /// </summary>
        protected void CalculateAndUpdateTotals(ChangeOrderDetails changeOrderDetails)
        {
            var newChangeorderLineItemsSum = (from i in changeOrderDetails.ChangeOrderLineItemList
                select i.Difference).Sum();

            var extraChargeAmount = changeOrderDetails.ExtraChargeAmount;

            // With a zero rate, TaxAmount keeps whatever value it already had; it is not reset to
            // zero.
            if (changeOrderDetails.TaxRate != 0)
            {
                changeOrderDetails.TaxAmount =
                    (newChangeorderLineItemsSum + extraChargeAmount) * (changeOrderDetails.TaxRate / 100M);
            }

            changeOrderDetails.SubTotal = newChangeorderLineItemsSum + extraChargeAmount;
            changeOrderDetails.TotalAmount = changeOrderDetails.SubTotal + changeOrderDetails.TaxAmount;

            SetExtraChargeAndTotalsUIElements(changeOrderDetails);
        }

        /// <summary>
        /// Shared by the initial setup and by CalculateAndUpdateTotals. It throws if no response
        /// has been stored yet.
        /// </summary>
        private void SetExtraChargeAndTotalsUIElements(ChangeOrderDetails changeOrderDetails)
        {
            DisplayModel.ExtraChargeDescription = changeOrderDetails.ExtraChargeDescription;
            DisplayModel.ExtraChargeAmount = changeOrderDetails.ExtraChargeAmount;

            DisplayModel.TaxAmount = changeOrderDetails.TaxAmount;
            DisplayModel.TaxName = changeOrderDetails.TaxName;
            DisplayModel.TaxRate = changeOrderDetails.TaxRate;
            // With a rate of 8, the text is "<ExtraChargeLabel text> (8%)". With a zero rate, the
            // percentage is left out.
            DisplayModel.TaxRowSecondaryText = changeOrderDetails.TaxRate != 0 ? string.Format("{0} ({1}%)", GetTranslation("ExtraChargeLabel"), changeOrderDetails.TaxRate) :
            GetTranslation("ExtraChargeLabel");

            DisplayModel.ChangeOrderSubtotalAmount = changeOrderDetails.SubTotal;
            DisplayModel.ChangeOrderTotalAmount = changeOrderDetails.TotalAmount;

            // For example, with a base price of 10000, a total of 189 and other approved change
            // orders of 500, the result is 10689 under InternalContractorEstimates and 689
            // otherwise.
            if (_changeOrderDetailsResponse.ProjectFinancialStructure == ProjectFinancialStructure.InternalContractorEstimates)
            {
                DisplayModel.TotalAmountIncludingOtherApprovedChangeOrders =
                    _changeOrderDetailsResponse.ProjectBasePrice + changeOrderDetails.TotalAmount + changeOrderDetails.OtherApprovedChangeOrderAmount;
            }
            else
            {
                DisplayModel.TotalAmountIncludingOtherApprovedChangeOrders = changeOrderDetails.TotalAmount + changeOrderDetails.OtherApprovedChangeOrderAmount;
            }
        }

        /// <summary>
        /// An ItemId of -1 marks an unsaved line item. These are found by TemporaryGuid among the
        /// display model's add/edit items, while saved items are matched by ID against the stored
        /// response.
        /// </summary>
        async Task NavigateToChangeOrderLineItemDetailsPageAsync(ChangeOrderLineItemDisplayModel lineItemDisplayModel)
        {
            var newlyAddedChangeOrderLineItemList = DisplayModel.GetChangeOrderDetailsToAddOrEdit().ChangeOrderLineItemList
                .Where(x => x.ChangeOrderLineItemId == -1)
                .ToList();

            // Because && binds tighter than ||, this returns when no response is loaded, when a
            // saved item is tapped but the response has no line items, or when an unsaved item is
            // tapped but no unsaved items exist.
            if (_changeOrderDetailsResponse == null || lineItemDisplayModel.ItemId != -1 && !_changeOrderDetailsResponse.ChangeOrderDetails.ChangeOrderLineItemList.Any() ||
                (lineItemDisplayModel.ItemId == -1 && !newlyAddedChangeOrderLineItemList.Any()))
                return;

            var dataTransfer = new ChangeOrderLineItemDetailsPageDataTransfer
            {
                ProjectFinancialStructure = _changeOrderDetailsResponse.ProjectFinancialStructure,
                LineItemDetailToShow = lineItemDisplayModel.ItemId == -1 ? newlyAddedChangeOrderLineItemList.FirstOrDefault(x => x.TemporaryGuid == lineItemDisplayModel.TemporaryGuid)
                : _changeOrderDetailsResponse.ChangeOrderDetails.ChangeOrderLineItemList.FirstOrDefault(u => u.ChangeOrderLineItemId == lineItemDisplayModel.ItemId)
            };

            await NavigationHelper.NavigateAsync<IChangeOrderLineItemDetailsPageViewModel>(Navigation, dataTransfer);
        }

        #endregion

        /// <summary>
        /// The explicit interface member forwards to the base IsBusy, so both views of the flag
        /// share one value.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }
    }
}
