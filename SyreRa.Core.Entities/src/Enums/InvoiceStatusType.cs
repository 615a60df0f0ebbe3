namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Rerpesents the status of an invoice.
    /// </summary>
    public enum InvoiceStatusType
    {
        /// <summary>
        /// Denotes a invoice that is a Draft
        /// </summary>
        DRAFT = 0,

        /// <summary>
        /// Denotes a invoice that has been issued
        /// </summary>
        ISSUED = 1,

        /// <summary>
        /// Denotes a invoice that has been voided
        /// </summary>
        VOIDED = 2,

        /// <summary>
        /// Denotes a invoice that has been paid
        /// </summary>
        PAID = 3,

        // Names the callers use: one that spells an original member takes its value, the others have
        // values of their own after the original members.
        Draft = DRAFT // a draft invoice, as the change-order list reads it
    }
}
