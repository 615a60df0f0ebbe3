namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
    /// Specifies BannerType of BannerView.
    /// </summary>
    public enum BannerType 
    {
        /// <summary>
        /// Used to represent when error occured in DisplayStaleData.
        /// </summary>
        OfflineWithData, 

        /// <summary>
        /// Used to represent when error occured in DisplayOfflineData.
        /// </summary>
        OfflineWithoutData,

        /// <summary>
        /// It is an animated BannerView and is showing "app is updating" message.
        /// </summary>
        SiteUnderMaintenance,

        /// <summary>
        /// Used to represent when error occured in DisplayBackendConnectivityError.
        /// </summary>
        UpdateFailed
    }
}
