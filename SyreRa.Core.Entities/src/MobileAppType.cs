namespace SyreRa.Core.Entities
{
    /// <summary>
    /// The app type ids the server keeps mobile versions under (VersionRequest.AppType).
    /// </summary>
    public static class MobileAppType
    {
        /// <summary>
        /// This app: the one for builders (contractors), their clients and partners.
        /// </summary>
        public const int Constructor = 1;
    }
}
