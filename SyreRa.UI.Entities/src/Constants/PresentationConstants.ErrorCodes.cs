namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Class containing Application Constants.
    /// </summary>
    public static partial class PresentationConstants
    {
        
        /// <summary>
        /// Containes the codes which are returned by the server for corresponding error scenarios.
        /// </summary>
        public static class ErrorCodes
        {
            /// <summary>
            /// Project is archived - not allowed to perform any actions on a project.
            /// </summary>
            public const int ProjectIsArchivedErrorCode = -3201;
            
            /// <summary>
            /// Indicates exception occured at Api Side. 
            /// </summary>
            public const int GeneralExceptionErrorCode = -2001;

            /// <summary>
            /// Indicates that Exception occured while attempting to save the file.
            /// </summary>
            public const int ExceptionOccuredSavingFile = -801;

            /// <summary>
            /// Indicates that the change order has already been released.
            /// </summary>
            public const int ChangeOrderAlreadyReleased = -4001;

            /// <summary>
            /// Server code for a change order that does not exist. -4001 to -4004 are the change
            /// order codes, and each value must equal what the server returns, or the case is not
            /// recognised.
            /// </summary>
            public const int ChangeOrderDoesNotExist = -4002;

            /// <summary>
            /// Server code returned when a change order is saved without a title.
            /// </summary>
            public const int ChangeOrderTitleRequired = -4003;

            /// <summary>
            /// Server code when a change order is released with no builder user approval selection;
            /// at least one is required.
            /// </summary>
            public const int ReleasingChangeOrderRequiresAtleastOneBuilderUserApprovalSelection = -4004;

            /// <summary>
            /// Indicates that the combined sell price markup multipliers exceed 99 percent.
            /// </summary>
            public const int EstimatingCombinedSellPriceMarkupMultipliersCannotExceed99Percent = -1605;

            /// <summary>
            /// Indicates that Budgeted hours is outdated in the handset
            /// </summary>
            public const int TimeEntryOutDated = -1717;

            /// <summary>
            /// Indicates that Column configuration changed when user was editing Estimate
            /// </summary>
            public const int EstimatingColumnConfigChangedWhileEditingEstimate = -1617;

            /// <summary>
            /// Indicates that Selection name cannot be blank
            /// </summary>
            public const int EstimatingSelectionNameCannotBeBlank = -1623;

            /// <summary>
            /// Indicates that Selection Category name cannot be blank
            /// </summary>
            public const int EstimatingSelectionCategoryCannotBeBlank = -1624;

            /// <summary>
            /// Indicates that Predefined option's description cannot be blank.
            /// </summary>
            public const int EstimatingPredefinedOptionDescriptionCannotBeBlank = -1625;

            /// <summary>
            /// Indicates that the user lost the permission to update the schedule.
            /// </summary>
            public const int UpdateSchedulePermissionLostErrorCode = -1423;

            /// <summary>
            /// Lose edit financials permissions.
            /// </summary>
            public const int UserLostEditFinancialsPermissions = -402;

            /// <summary>
            /// Lose view financials permission.
            /// </summary>
            public const int UserLostViewFinancialsPermissions = -403;

            /// <summary>
            /// Indicates to save as Sheduled Draft While adding currently a draft exist.
            /// </summary>
            public const int ScheduleInDraftErrorCode = -1411;
            /// <summary>
            /// Indication purchase order has been voided by another user
            /// </summary>
            public const int PurchaseOrderAlreadyVoided = -2233;

            /// <summary>
            /// Indication purchase order has been declined by another user
            /// </summary>
            public const int PurchaseOrderAlreadyDeclined = -2234;

            /// <summary>
            /// Indication purchase order has been accepted by another user
            /// </summary>
            public const int PurchaseOrderAlreadyAccepted = -2235;

            /// <summary>
            /// Indication purchase order title required
            /// </summary>
            public const int PurchaseOrderTitleIsRequired = -2201;

            /// <summary>
            /// Indication purchase order number required
            /// </summary>
            public const int PurchaseOrderNumberIsRequired = -2202;

            /// <summary>
            /// Indication purchase order number already in use
            /// </summary>
            public const int PurchaseOrderNumberAlreadyInUse = -2203;

            /// <summary>
            /// Indication purchase order partner assignee required
            /// </summary>
            public const int PurchaseOrderPartnerAssigneeRequired = -2205;

            /// <summary>
            /// Indication purchase order number length exceeded
            /// </summary>
            public const int PurchaseOrderNumberLengthExceeded = -2222;

            /// <summary>
            /// Indication purchase order line item description required
            /// </summary>
            public const int PurchaseOrderLineItemDescriptionRequired = -2206;

            /// <summary>
            /// Indication purchase order line item account code required
            /// </summary>
            public const int PurchaseOrderLineItemAcctCodeRequired = -2207;

            /// <summary>
            /// Indication purchase order line item variance code required
            /// </summary>
            public const int PurchaseOrderLineItemVarianceCodeRequired = -2208;

            /// <summary>
            /// Displays a message "Purchase order has been updated. Please refresh the page to view the latest data." -2240
            /// </summary>
            public const int PurchaseOrderOutdatedRefreshPage = -2240;

            /// <summary>
            /// Used to "Purchase order has been updated. Please refresh the page to view the latest data." -2242
            /// </summary>
            public const int PurchaseOrderOutDatedRedirectToPODetails = -2242;

            /// <summary>
            /// Indication purchase order already released.
            /// </summary>
            public const int PurchaseOrderAlreadyReleased = -2211;

            /// <summary>
            /// Indication draft payments exist for the purchase order.
            /// </summary>
            public const int PurchaseOrderDraftPaymentsExist = -2212;

            /// <summary>
            /// Server code for an overlapping time entry. -1712, -1716 and -1717 form the time
            /// entry group.
            /// </summary>
            public const int OverlappingTimeEntryExists = -1712;

            /// <summary>
            /// Server code when adjusting an overlapping time entry is refused; same time entry
            /// group as -1712.
            /// </summary>
            public const int AdjustingOverlappingTimeEntryNotAllowed = -1716;

            /// <summary>
            /// Server code for an estimating line with no cost code. The estimating codes here run
            /// from -1601 to -1625.
            /// </summary>
            public const int EstimatingCostCodeRequired = -1601;

            /// <summary>
            /// Server code for an estimating line with no description.
            /// </summary>
            public const int EstimatingLineDescriptionRequired = -1602;

            /// <summary>
            /// Server code for the markup value digit limit named in the constant. It sits next to
            /// -1605, the combined markup multiplier limit.
            /// </summary>
            public const int EstimatingMarkupValueCannotExceed7Point2Digits = -1604;
        }
    }
}
