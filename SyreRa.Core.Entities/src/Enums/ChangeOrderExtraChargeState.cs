namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position, so Add is 0 and Edit is 1.
    /// </summary>
    public enum ChangeOrderExtraChargeState
    {
        Add,
        Edit,

        // The name the extra-charge page reads for a new charge, which the change-order page sends as Add.
        Create = Add
    }
}
