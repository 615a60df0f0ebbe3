namespace SyreRa.Components.Enums
{
    /// <summary>
    /// The face a <see cref="SyreRa.Components.MarkupExtensions.FontExtension"/> picks.
    /// </summary>
    public enum FontStyle
    {
        /// <summary>
        /// The regular face, as the app's label styles use.
        /// </summary>
        Regular,
        /// <summary>
        /// A heavier face for emphasised values.
        /// </summary>
        Medium,
    }
}
