namespace SyreRa.UI.Entities.Enums.MainTabs.Projects.PurchaseOrders
{
    /// <summary>
    /// Represents different types of item to be shown in Purchase Order details page.
    /// </summary>
    public enum PurchaseOrderDetailListItemType
    {
        /// <summary>
        /// Represents LineItem Total label
        /// </summary>
        LineItemTotal,

        /// <summary>
        /// Represents a single Line Item
        /// </summary>
        LineItem,

        /// <summary>
        /// Represents a single file
        /// </summary>
        File,

        /// <summary>
        /// Represents NoAttachedPhotoOrFile label
        /// </summary>
        NoAttachedFileOrPhoto,

        /// <summary>
        /// Represents Add New Line Item Button
        /// </summary>
        AddNewLineItem,

        /// <summary>
        /// Represents Add Media Button
        /// </summary>
        AddMediaButton,

        /// <summary>
        /// Represents a single file
        /// </summary>
        NewMediaItem,

        // Names the template selector uses for the original members.
        OneRowDisplay = LineItemTotal,
        TwoRowDisplay = LineItem,
        Media = File,
        EmptyMedia = NoAttachedFileOrPhoto,
        AddLineItemButton = AddNewLineItem
    }
}
