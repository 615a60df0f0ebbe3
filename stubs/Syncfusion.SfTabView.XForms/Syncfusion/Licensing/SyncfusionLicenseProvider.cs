// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider (registers the app's licence key).
namespace Syncfusion.Licensing
{
    /// <summary>
    /// Keeps the licence key the app registers. Nothing is granted or checked.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        #region Fields

        private static string _licenseKey;

        #endregion

        #region Methods

        /// <summary>
        /// Keeps the given key; it is not checked.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
            _licenseKey = licenseKey;
        }

        #endregion
    }
}
