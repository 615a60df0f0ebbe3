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

        // Names the callers use, each with a value of its own after the original members.
        Active = 2,
        Awake = 3,
        Background = 4,
        BackgroundApp = 5,
        Backgrounded = 6,
        Custom = 7,
        DataSaved = 8,
        Foreground = 9,
        Resume = 10,
        ReturningToForeground = 11,
        Sleep = 12,
        StartEditing = 13
    }
}
