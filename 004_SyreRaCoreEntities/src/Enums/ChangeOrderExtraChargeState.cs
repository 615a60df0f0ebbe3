namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position, so Add is 0 and Edit is 1.
    /// </summary>
    public enum ChangeOrderExtraChargeState
    {
        Add,
        Edit,

        // Names the callers use, each with a value of its own after the original members.
        Create
    }
}
