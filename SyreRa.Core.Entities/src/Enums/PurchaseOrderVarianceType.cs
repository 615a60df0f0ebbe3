namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// NotSpecified is 0, so an unset value reads as not specified.
    /// </summary>
    public enum PurchaseOrderVarianceType
    {
        NotSpecified = 0,
        Yes = 1,
        No = 2,

        // The purchase-order list's name for no variance filter, which the filter page sends as 0.
        NA = NotSpecified,

        // Names the callers use, each with a value of its own after the original members.
        VariancesOnly = 4
    }
}
