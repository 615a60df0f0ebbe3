using System;

namespace SyreRa.Components.Tabs
{
    /// <summary>
    /// Carried by <see cref="PositionChangingEventHandler"/> while the tab view's position changes.
    /// </summary>
    public class PositionChangingEventArgs : EventArgs
    {
    }
}
