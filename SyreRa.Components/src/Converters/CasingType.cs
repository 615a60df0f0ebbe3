namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Change the character casing of a string.
    /// </summary>
    public enum CasingType
    {
        /// <summary>
        /// Leave the string in its native casing.
        /// </summary>
        None,
        /// <summary>
        /// Converts the string to uppercase (Capital letters).
        /// </summary>
        UpperCase,
        /// <summary>
        /// Converts the string to lowercase (Small, lower-case letters).
        /// </summary>
        LowerCase,
    }
}
