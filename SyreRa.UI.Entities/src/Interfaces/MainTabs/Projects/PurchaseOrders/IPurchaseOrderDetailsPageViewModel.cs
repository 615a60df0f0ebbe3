/*
 * Contract for the purchase order details page. It holds text sections and basic info, detail
 * items grouped by string key, the latest comment with the user's date format, and the acceptance
 * display. It adds billed and unbilled amounts, a paid-or-credit section with settable labels, and
 * notification flags. Its commands open line items, attachments, comments, history, bills,
 * payments and recipients, or void or accept the order.
 */
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IPurchaseOrderDetailsPageViewModel : INavigatingViewModel
    {
        string UserCurrencySymbol { get; set; }
        string PurchaseOrderTitle { get; set; }
        string ScopeOfWork { get; set; }
        string Inclusions { get; set; }
        string Exclusions { get; set; }
        string TermsAndConditions { get; set; }
        string InternalNotes { get; set; }
        PurchaseOrderListItemDisplayModel PurchaseOrderBasicInfoDisplay { get; set; }
        ObservableRangeCollection<Grouping<string, PurchaseOrderDetailListItemDisplayModel>> PurchaseOrderDetailDisplayList { get; }
        ICommand NavigateToViewAddEditPurchaseOrderLineItem { get; }
        ICommand HandleMediaAttachmentSelected { get; }
        Comment LatestComment { get; set; }
        /// <summary>
        /// The enum is written with its full namespace because this file has no using directive for
        /// SyreRa.Core.Entities.Enums; the property is read-only.
        /// </summary>
        SyreRa.Core.Entities.Enums.DateFormat UserDateFormat { get; }
        ICommand HandleCommentAttachmentSelected { get; }
        bool IsLatestCommentVisible { get; set; }
        ICommand NavigateToConversationThread { get; }
        string ViewCommentsText { get; set; }
        DefaultTwoRowDisplayModel AcceptanceDisplay { get; set; }
        bool IsAcceptanceDisplayVisible { get; set; }
        ICommand NavigateToPurchaseOrderHistory { get; }
        /// <summary>
        /// BilledAmount and UnBilledAmount sit beside IsPurchaseOrderBillsEmpty; the contract
        /// computes none of them.
        /// </summary>
        decimal BilledAmount { get; set; }
        bool IsPurchaseOrderBillsEmpty { get; set; }
        decimal UnBilledAmount { get; set; }
        ICommand NavigateToPurchaseOrderBills { get; }
        /// <summary>
        /// CanUserVoidPurchaseOrder and CanUserAcceptPurchaseOrder are plain flags, not linked by
        /// the contract to VoidPurchaseOrder or AcceptPurchaseOrder.
        /// </summary>
        bool CanUserVoidPurchaseOrder { get; set; }
        bool CanUserAcceptPurchaseOrder { get; set; }
        ICommand VoidPurchaseOrder { get; }
        /// <summary>
        /// The payments section's header and label texts are settable strings, so the
        /// implementation chooses the wording. Section visibility and emptiness are set
        /// independently.
        /// </summary>
        bool IsPaymentsOrCreditSectionVisible { get; set; }
        decimal PaidOrCreditUsedAmount { get; set; }
        decimal UnPaidOrRemainingCreditBalanceAmount { get; set; }
        bool IsPurchaseOrderPaymentsOrCreditsEmpty { get; set; }
        ICommand NavigateToPurchaseOrderPayments { get; }
        string PaymentsOrCreditUsedSectionHeaderText { get; set; }
        string PaidOrCreditUsedLabelText { get; set; }
        string UnPaidOrBalanceRemainingLabelText { get; set; }
        string AcceptaceSignatureUrl { get; set; }
        ICommand AcceptPurchaseOrder { get; }
        bool AreNotificationRecipientsVisible { get; set; }
        string ViewNotificationsLabelText { get; set; }
        bool HasNotificationRecipients { get; set; }
        ICommand NavigateToNotificationRecipients { get; }
    }
}
