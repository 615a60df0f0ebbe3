namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Class containing Application Constants.
    /// </summary>
    public static partial class PresentationConstants
    {
        /// <summary>
        /// Exception messages.
        /// </summary>
        public static class ExceptionErrorMessages
        {
            /// <summary>
            /// Default Message to be displayed when there is a connectivity error.
            /// </summary>
            public const string ConnectionFailureMessage = "Connection failure, please check your network connection.";
        }
    }
}
