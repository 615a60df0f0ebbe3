namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Purchase order validation codes, as the back-end returns them in ValidationErrorList and as
    /// the app checks them before saving. Each has its message under "ErrorCodePO" + code.
    /// </summary>
    public static class OperationResultConstants
    {
        /// <summary>
        /// The user may not make this change.
        /// </summary>
        public const int REJECTED_DUE_TO_PERMISSIONS = -2200;

        /// <summary>
        /// The title is blank.
        /// </summary>
        public const int PURCHASE_ORDER_MUST_HAVE_A_TITLE = -2201;

        /// <summary>
        /// The number is 0.
        /// </summary>
        public const int PURCHASE_ORDER_NUMBER_CAN_NOT_BE_EMPTY = -2202;

        /// <summary>
        /// A released purchase order has no trade partner.
        /// </summary>
        public const int PURCHASE_ORDER_MUST_HAVE_TRADE_PARTNER_ASSIGNED = -2205;

        /// <summary>
        /// The prefix and the number together are 15 characters or more.
        /// </summary>
        public const int PURCHASE_ORDER_PREFIX_AND_NUMBER_LENGTH_MUST_BE_LESS_THAN_15_CHARS = -2222;

        /// <summary>
        /// A line item has no name (one of the three "complete cost lines" codes).
        /// </summary>
        public const int LINE_ITEM_NAME_CANT_BE_NULL = -2206;

        /// <summary>
        /// A line item has no cost code.
        /// </summary>
        public const int LINE_ITEM_COST_CODE_CANT_BE_NULL = -2207;

        /// <summary>
        /// A variance purchase order's line item has no variance code.
        /// </summary>
        public const int LINE_ITEM_COST_VARIANCE_CANT_BE_NULL = -2208;

        /// <summary>
        /// The attachments could not be moved to the project's files.
        /// </summary>
        public const int CANT_MOVE_FILES_TO_PROJECT_FILES = -2209;

        /// <summary>
        /// The parent purchase order already has a later revision.
        /// </summary>
        public const int PARENT_PURCHASE_ORDER_HAS_SUBSEQUENT_REVISION = -2210;

        /// <summary>
        /// The purchase order changed meanwhile; its details page is to be shown again.
        /// </summary>
        public const int CANT_UPDATE_PURCHASE_ORDER_AFTER_TIME_PERIOD = -2242;
    }
}
