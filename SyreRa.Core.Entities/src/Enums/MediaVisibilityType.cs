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

        // Names the callers use: one that spells an original member takes its value, the others have
        // values of their own after the original members.
        Hidden = Off, // the contractor's setting that shares no upload, as the uploader reads it
        Visible = On, // shared, as the uploader sends it and the back-end reads it
        VisibleFalse = 6,
        VisibleTrue = 7
    }
}
