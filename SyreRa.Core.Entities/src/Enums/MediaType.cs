namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Enum to set the String of according to the type of media either image or file
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// Photos is 0 and Files is 1, numbered by position.
        /// </summary>
        Photos,
        Files,

        // Other names the callers use for the same two kinds.
        File = Files,
        Image = Photos,
        Photo = Photos
    }
}
