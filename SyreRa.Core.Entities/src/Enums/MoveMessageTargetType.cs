namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Numbered by position from 0. The New members stand apart from moving into an existing item.
    /// </summary>
    public enum MoveMessageTargetType
    {
        Selection,
        NewMessage,
        Question,
        NewQuestion,
        ToDo,
        Warranty,
        PublishedTask,

        // Names the callers use, each with a value of its own after the original members.
        Conversation
    }
}
