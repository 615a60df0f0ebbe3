namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// The sign gives the side: negative is left, zero is center, positive is right.
    /// </summary>
    public enum CustomAlertTextAlignType
    {
        Left = -1,
        Center = 0,
        Right = 1,

        // Names the callers use, each with a value of its own after the original members.
        Auto = 2,
        Middle = 3,
        None = 4,
        NotSet = 5,
        Undefined = 6
    }
}
