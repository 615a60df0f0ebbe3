namespace SyreRa.Components.Enums
{
    /// <summary>
    /// The outline a <see cref="SyreRa.Components.BoxViews.ShapeView"/> draws.
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// Round shape, for badges holding one digit.
        /// </summary>
        Circle,
        /// <summary>
        /// Rectangle, rounded by the view's corner radius, for wider badges.
        /// </summary>
        Rectangle,
    }
}
