/*
 * Maps purchase order responses into list, detail and picker display models. Basic info becomes a
 * list row or a selectable item, while line items and file attachments both become detail rows,
 * told apart by PurchaseOrderDetailListItemType. Status text is looked up by passing the status
 * enum's member name to TranslateExtension.GetValue.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.PurchaseOrders;
using SyreRa.Components.DisplayModels;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Comments;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.Core.Entities.Enums;
namespace SyreRa.UI.Entities.Extensions.MainTabs.Projects.PurchaseOrders
{
    public static class PurchaseOrdersConversionExtensions
    {
        public static PurchaseOrderListItemDisplayModel GetPurchaseOrderListItemDisplayModel(
            this PurchaseOrderBasicInfo purchaseOrderBasicInfo)
        {
            // The third label looks up the status member name, e.g. Declined passes "Declined".
            // ItemType is empty unless the status is Declined or Voided; both get the same
            // combined text: the Declined and Voided lookups, each requested with allCaps, joined
            // by " & ". IssuedTo receives ContractorPartnerID, while SecondLabelText shows the
            // IssuedTo name.
            return new PurchaseOrderListItemDisplayModel
            {
                FirstLabelText = purchaseOrderBasicInfo.DisplayName,
                SecondLabelText = purchaseOrderBasicInfo.IssuedTo,
                ThirdLabelText = TranslateExtension.GetValue(purchaseOrderBasicInfo.PurchaseOrderStatusType.ToString()),
                ShowChevron = true,
                PurchaseOrderTotal = purchaseOrderBasicInfo.Total,
                ItemType = purchaseOrderBasicInfo.PurchaseOrderStatusType != PurchaseOrderStatusType.Declined
                           && purchaseOrderBasicInfo.PurchaseOrderStatusType != PurchaseOrderStatusType.Voided
                    ? string.Empty
                    : $"{TranslateExtension.GetValue("Declined", allCaps: true)}" + $" & {TranslateExtension.GetValue("Voided", allCaps: true)}",
                PurchaseOrderStatusType = purchaseOrderBasicInfo.PurchaseOrderStatusType,
                ItemId = purchaseOrderBasicInfo.PurchaseOrderId,
                IssuedTo = purchaseOrderBasicInfo.ContractorPartnerID,
                PurchaseOrderVarianceType = purchaseOrderBasicInfo.PurchaseOrderVariance,
                Number = purchaseOrderBasicInfo.Number
            };
        }

        public static PurchaseOrderDetailListItemDisplayModel GetPurchaseOrderDetailListItemDisplayModel(
            this PurchaseOrderLineItem purchaseOrderLineItem, string currencySymbol)
        {
            // The unit carries its own trailing space so an empty unit leaves a single space
            // before x, giving "3 x ..." rather than two spaces.
            var tempString = purchaseOrderLineItem.UnitType.IsBlank()
                ? string.Empty
                : $"{purchaseOrderLineItem.UnitType} ";
            // Quantity uses format 0.###, up to three decimals without trailing zeros: 2.5 with
            // unit hr gives "2.5 hr x " followed by UnitCost formatted by GetCurrencyString with
            // currencySymbol; 1.23456 shows as 1.235.
            return new PurchaseOrderDetailListItemDisplayModel
            {
                PrimaryText = purchaseOrderLineItem.Description,
                Amount = purchaseOrderLineItem.Total,
                SecondaryText =
                    $"{purchaseOrderLineItem.Quantity:0.###} {tempString}x {purchaseOrderLineItem.UnitCost.GetCurrencyString(currencySymbol)}",
                ShowChevron = true,
                PurchaseOrderDetailListItemType = PurchaseOrderDetailListItemType.LineItem,
                ItemId = purchaseOrderLineItem.PurchaseOrderLineId,
                TempUniqueId = purchaseOrderLineItem.POLineTempId
            };
        }

        /// <summary>
        /// listItemType defaults to File, but callers may pass another type for the same attachment
        /// mapping.
        /// </summary>
        public static PurchaseOrderDetailListItemDisplayModel GetPurchaseOrderDetailListItemDisplayModel(
            this FileAttachment fileAttachment,
            PurchaseOrderDetailListItemType listItemType = PurchaseOrderDetailListItemType.File)
        {
            // A null FileExtension becomes an empty string so MediaExtension is never null; the
            // size text comes from SizeKB via ToMegaBytes.
            return new PurchaseOrderDetailListItemDisplayModel
            {
                PurchaseOrderDetailListItemType = listItemType,
                ItemId = fileAttachment.UserFileOId,
                PrimaryText = fileAttachment.FileAttachmentName,
                SecondaryText = fileAttachment.Description,
                MediaThumbnailSource = fileAttachment.ThumbNailFileUrl,
                ChevronText = fileAttachment.SizeKB.ToMegaBytes(),
                SpecialFileType = fileAttachment.SpecialFileType,
                MainImageWithBytes = fileAttachment.DataArray,
                MediaExtension = fileAttachment.FileExtension ?? string.Empty,
                MediaItemGuid = fileAttachment.FileAttachmentGuid,
                IsPhoto = fileAttachment.IsPhoto
            };
        }

        /// <summary>
        /// isSelected defaults to false; only Description, IsSelected and TypeId are filled.
        /// </summary>
        public static SelectableItemDisplayModel ConvertToDisplayModel(this PurchaseOrderBasicInfo purchaseOrder,
            bool isSelected = false)
        {
            var selectableItem = new SelectableItemDisplayModel
            {
                Description = purchaseOrder.DisplayName,
                IsSelected = isSelected,
                TypeId = purchaseOrder.PurchaseOrderId
            };

            return selectableItem;
        }
    }
}
