namespace SyreRa.Core.Entities.Constants.Repository
{
    /// <summary>
    /// Contains constants to be used in launch repository
    /// </summary>
    public static class LaunchRepositoryConstants
    {
        /// <summary>
        /// Document Id of document in which required details for API calls and offline storage creation is stored
        /// </summary>
        public const string LaunchRepoDocumentId = "lc_001";

        /// <summary>
        /// Name of local data store to be used.
        /// </summary>
        public const string LocalDataStoreName = "BelroVikMobileDB_{0}";

        /// <summary>
        /// Name of folder that contains all local data stores
        /// </summary>
        public const string LocalDataStoreParentFolderName = "BelroVikDBHolder";

        /// <summary>
        /// Key that is stored in device's configuration storage that has
        /// the encryption key that is used to create local data store.
        /// </summary>
        public const string LocalDataStoreEncryptionKeyName = "BelroVikMobileDBEncryptionKeyName";

        /// <summary>
        /// Document Id where the userInfo is stored in offline mode.
        /// </summary>
        public const string UserInfoDocumentId = "lc_002";
    }
}
