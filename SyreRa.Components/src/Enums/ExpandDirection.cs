using System;

namespace SyreRa.Components.Enums
{
    /// <summary>
    /// The directions in which <see cref="SyreRa.Components.Layouts.XLayout"/> makes a view fill
    /// and expand.
    /// </summary>
    [Flags]
    public enum ExpandDirection
    {
        /// <summary>
        /// The view keeps its own layout options.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// The view fills and expands across.
        /// </summary>
        Horizontal = 0x1,
        /// <summary>
        /// The view fills and expands downwards.
        /// </summary>
        Vertical = 0x2,
        /// <summary>
        /// The view fills and expands both ways.
        /// </summary>
        Both = Horizontal | Vertical,
    }
}
