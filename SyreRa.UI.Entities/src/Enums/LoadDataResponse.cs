namespace SyreRa.UI.Entities.Enums
{
    /// <summary>
     /// Describes the load response type.
     /// </summary>
    public enum LoadDataResponse
    {
        /// <summary>
        /// Success in loading the data.
        /// </summary>
        Success, 

        /// <summary>
        /// Failure in loading the data.
        /// </summary>
        Fail,

        /// <summary>
        /// App is currently busy loading for other things.
        /// </summary>
        IsBusy,

        /// <summary>
        /// App is currently refreshing the data.
        /// </summary>
        IsRefreshing
    }
}
