namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position from 0.
    /// </summary>
    public enum MessageEntityType
    {
        Comment,
        Message,
        Question
    }
}
