namespace SyreRa.Components.Tabs
{
    /// <summary>
    /// Delegate to assist with capturing the change of position of the TabView in an event.
    /// </summary>
    /// <param name="sender">Sender of the event, this is a reference to any instance.</param>
    /// <param name="e">PositionChangedEventArgs are changes applied to the TabView, this reports on
    /// past status, and the current status of changes to the TabView</param>
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
    /// <summary>
    /// Delegate to assist with capturing changes to the position of the TabView in an event.
    /// </summary>
    /// <param name="sender">Sender of the event, this is a reference to any instance.</param>
    /// <param name="e">PositionChangingEventArgs are changes applied to the TabView, this reports on
    /// previous status, and scrolling values of changes to the TabView</param>
    public delegate void PositionChangingEventHandler(object sender, PositionChangingEventArgs e);
}
