namespace SyreRa.Components.CheckBox
{
    /// <summary>
    /// The shape enumeration determines which shape is used when rendering the CheckBox.
    /// </summary>
    public enum Shape
    {
        /// <summary>
        /// Indicates that CheckBox should be rendered as a circle in both checked and unchecked
        /// states.
        /// </summary>
        Circle,
        /// <summary>
        /// Indicates that the CheckBox should be rendered as a rectangle in both checked and unchecked
        /// states.
        /// </summary>
        Rectangle
    }
}
