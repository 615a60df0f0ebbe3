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
        Hidden = Off, // the contractor's setting that shares no upload, as the uploader reads it
        Visible = On, // shared, as the uploader sends it and the back-end reads it
        VisibleFalse = 6,
        VisibleTrue = 7
    }
}
