namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
    /// Describes the load data request type.
    /// </summary>
    public enum LoadDataRequest
    {
        /// <summary>
        /// First load of the data since the page was navigated for the first time.
        /// </summary>
        InitialLoad,

        /// <summary>
        /// This is a refresh operation by the user on the page. This should take precedence when populating the UI.
        /// </summary>
        RefreshData,

        /// <summary>
        /// Refreshing the  page after retrying the operation.
        /// </summary>
        RetryLoadData
    }
}
