namespace SyreRa.Core.Entities.Responses
{
    /// <summary>
    /// Use this class as a base class for all responses from API
    /// </summary>
    public abstract class ResponseBase
    {
        /// <summary>
        /// description of error in case if there is a problem on the destination system.
        /// not null, when IsSuccess = false
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// shows if there was an error before with communication or on server
        /// </summary>
        public bool IsError => !string.IsNullOrWhiteSpace(Error);

        /// <summary>
        /// shows if response was successful or not
        /// </summary>
        public bool IsSuccess => !IsError;
    }
}
