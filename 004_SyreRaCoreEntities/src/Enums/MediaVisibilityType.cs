namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Off is 0 here, unlike ConversationVisibilityType where On is 0.
    /// </summary>
    public enum MediaVisibilityType
    {
        Off,
        On,
        ViewOnly,
        NotAvailable,

        // Names the callers use, each with a value of its own after the original members.
        Hidden,
        Visible,
        VisibleFalse,
        VisibleTrue
    }
}
