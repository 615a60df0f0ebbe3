namespace SyreRa.Core.Entities.Constants.Platform
{
    /// <summary>
    /// Date patterns used when the user's settings give none.
    /// </summary>
    public static class DateTimeConstants
    {
        /// <summary>
        /// 5 Mar 2024 formats as "Tue, Mar 05, 2024".
        /// </summary>
        public const string DateFormatString = "ddd, MMM dd, yyyy";
    }
}
