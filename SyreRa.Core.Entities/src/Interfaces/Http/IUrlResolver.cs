namespace SyreRa.Core.Entities.Interfaces.Http
{
    /// <summary>
    /// Interface that can be implemented on platform to return the URL that the app is currently using.
    /// </summary>
    public interface IUrlResolver
    {
        /// <summary>
        /// Gets the API URL.
        /// </summary>
        /// <returns>The API URL.</returns>
        string GetApiUrl();
    }
}
