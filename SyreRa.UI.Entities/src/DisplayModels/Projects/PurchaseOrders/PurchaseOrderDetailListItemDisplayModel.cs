/*
 * Describes one purchase order detail row on the two-row default item: its list item type, an
 * amount and media data such as thumbnail source, extension, identifying GUIDs and raw image
 * bytes.
 */
using System;
using SyreRa.Core.Entities.Enums;
using MvvmHelpers;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.PurchaseOrders;

namespace SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders
{
    public class PurchaseOrderDetailListItemDisplayModel : DefaultTwoRowDisplayModel
    {
        private byte[] _mainImageWithBytes;

        public PurchaseOrderDetailListItemType PurchaseOrderDetailListItemType { get; set; }

        public decimal Amount { get; set; }

        public string MediaThumbnailSource { get; set; }

        public SpecialFileType SpecialFileType { get; set; }

        public Guid TempUniqueId { get; set; }

        /// <summary>
        /// The only property here that notifies on change: replacing the byte array updates bound
        /// views, but writing into the existing array raises nothing.
        /// </summary>
        public byte[] MainImageWithBytes
        {
            get => _mainImageWithBytes;
            set
            {
                _mainImageWithBytes = value;

                OnPropertyChanged(nameof(MainImageWithBytes));
            }
        }
        public string MediaExtension { get; set; }
        public Guid MediaItemGuid { get; set; }

        public bool IsPhoto { get; set; }
    }
}
