namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position from 0.
    /// </summary>
    public enum MessageEntityType
    {
        Comment,
        Message,
        Question,

        // Names the callers use, each with a value of its own after the original members.
        None,
        Nothing
    }
}
