using System;

namespace SyreRa.Components.Tabs
{
    /// <summary>
    /// Carried by <see cref="PositionChangedEventHandler"/> when the tab view's position changed.
    /// </summary>
    public class PositionChangedEventArgs : EventArgs
    {
    }
}
