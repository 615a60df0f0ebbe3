/*
 * Contract for adding or editing a purchase order. It holds the text sections: title, scope,
 * inclusions, exclusions, terms and internal notes. Line item, photo and file lists share one
 * display model type. It also covers trade partner assignment with email and signature flags, the
 * order number and an optional prefix, variance association, and notification recipients. Its
 * commands add or edit line items, upload or remove media, and save, release or delete a draft.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders
{
    public interface IAddEditPurchaseOrderPageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        string PurchaseOrderTitle { get; set; }
        string ScopeOfWork { get; set; }
        string Inclusions { get; set; }
        string Exclusions { get; set; }
        string TermsAndConditions { get; set; }
        string InternalNotes { get; set; }
        string UserCurrencySymbol { get; set; }
        /// <summary>
        /// PhotosDisplayList, LineItemsDisplayList and FilesDisplayList have no setter, so they
        /// cannot be reassigned through this interface.
        /// </summary>
        ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> PhotosDisplayList { get; }
        ICommand NavigateToViewAddEditPurchaseOrderLineItem { get; }
        ICommand NavigateToAddPurchaseOrderLineItem { get; }
        ICommand NavigateToMediaUploaderPage { get; }
        /// <summary>
        /// TradePartner is an AssignableUser response object; IsTradePartnerAssigned is a separate
        /// flag the contract does not derive from it.
        /// </summary>
        AssignableUser TradePartner { get; set; }
        bool IsTradePartnerAssigned { get; set; }
        bool ShouldUpdateSendByEmail { get; set; }
        bool ShouldUpdateSignatureToAccept { get; set; }
        ICommand NavigateToAssigneeFilterPage { get; }
        bool IsTradePartnerWithEmailEnabled { get; set; }
        /// <summary>
        /// PurchaseOrderNumber is a long, and PurchaseOrderPrefix is a separate string gated by
        /// IsPurchaseOrderPrefixFeatureEnabled; how the two combine is left to the implementation.
        /// </summary>
        long PurchaseOrderNumber { get; set; }
        ICommand HandleMediaAttachmentSelected { get; }
        ICommand RemoveMedia { get; }
        bool IsPurchaseOrderPrefixFeatureEnabled { get; set; }
        string PurchaseOrderPrefix { get; set; }
        /// <summary>
        /// IsVariancePO and IsVariancePoEmpty are independent settable flags beside
        /// PurchaseOrderVarianceDisplayModel; the contract does not keep the three consistent.
        /// </summary>
        bool IsVariancePO { get; set; }
        bool IsVariancePoEmpty { get; set; }
        ICommand NavigateToAssociatePurchaseOrderPage { get; }
        SelectableItemDisplayModel PurchaseOrderVarianceDisplayModel { get; set; }
        ICommand DeleteDraftPurchaseOrder { get; }
        bool IsDeleteDraftButtonVisible { get; set; }
        bool IsReleaseButtonVisible { get; set; }
        ICommand SaveDraft { get; }
        ICommand ReleasePurchaseOrder { get; }
        ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> LineItemsDisplayList { get; }
        ObservableRangeCollection<PurchaseOrderDetailListItemDisplayModel> FilesDisplayList { get; }
        bool IsIssuedToEnabled { get; set; }
        ObservableRangeCollection<SelectableUserDisplayModel> NotificationRecipients { get; set; }
        ICommand NavigateToSelectableNotificationsPage { get; }
        bool IsPONotificationsEnabled { get; set; }
    }
}
