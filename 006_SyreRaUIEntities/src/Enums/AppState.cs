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
        OnResume
    }
}
