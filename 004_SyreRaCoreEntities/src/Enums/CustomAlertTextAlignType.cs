namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// The sign gives the side: negative is left, zero is center, positive is right.
    /// </summary>
    public enum CustomAlertTextAlignType
    {
        Left = -1,
        Center = 0,
        Right = 1
    }
}
