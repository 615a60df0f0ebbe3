namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
    /// Describes the state of the app as the base page is being navigated
    /// </summary>
    public enum AppState
    {
        //First one should be the default

        /// <summary>
        /// Default Enum.
        /// </summary>
        OnSleep,

        /// <summary>
        /// returns from the background of the entity.
        /// </summary>
        OnResume,

        // Names the callers use. MainTabPage sends Sleep and Awake; the pages read the same two
        // states under the other names, so each of those is the value it stands for.
        Active = OnResume,
        Awake = OnResume,
        Background = OnSleep,
        BackgroundApp = OnSleep,
        Backgrounded = OnSleep,
        Custom = 7,
        DataSaved = 8,
        Foreground = OnResume,
        Resume = OnResume,
        ReturningToForeground = OnResume,
        Sleep = OnSleep,
        StartEditing = 13
    }
}
