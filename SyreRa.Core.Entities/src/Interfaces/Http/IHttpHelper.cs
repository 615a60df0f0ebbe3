using SyreRa.Core.Entities.Requests;

using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Http
{
    /// <summary>
    /// Performs DRY coding w.r.t SyreRa's API by creating a common request object that is used throughout the app.
    /// </summary>
    public interface IHttpHelper
    {
        /// <summary>
        /// Gets the base object with no data.
        /// </summary>
        /// <returns>
        /// The request to populate.
        /// </returns>
        T GetBaseRequest<T>() where T : BaseRequest, new();

        /// <summary>
        /// Send a request that will return something outside of the SyreRa API.
        /// </summary>
        /// <returns>
        /// The request.
        /// </returns>
        /// <param name="request">Request.</param>
        /// <param name="relativeUrl">The relative url.</param>
        /// <param name="requiresAuth">If set to <c>true</c> requires auth.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <typeparam name="TR">The 2nd type parameter.</typeparam>
        Task<T> SendNonBaseRequest<T, TR>(TR request, string relativeUrl, bool requiresAuth = true);

        /// <summary>
        /// Sends a request with the default timeout.
        /// </summary>
        /// <returns>
        /// The request
        /// </returns>
        /// <param name="request">Request.</param>
        /// <param name="relativeUrl">The relative url of the API call.</param>
        /// <param name="requiresAuth">If set to <c>true</c> requires auth.</param>
        /// <typeparam name="TR">The 1st type parameter.</typeparam>
        Task<string> SendRequest<TR>(TR request, string relativeUrl, bool requiresAuth = true)
            where TR : BaseRequest;

        /// <summary>
        /// Sends a request with no extended timeout. Data size should be small and under 2MB.
        /// </summary>
        /// <returns>The request.</returns>
        /// <param name="request">Request.</param>
        /// <param name="relativeUrl">The relative url of the API call.</param>
        /// <param name="requiresAuth">If set to <c>true</c> requires auth.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <typeparam name="TR">The 2nd type parameter.</typeparam>
        Task<T> SendRequest<T, TR>(TR request, string relativeUrl, bool requiresAuth = true)
            where TR : BaseRequest;

        /// <summary>
        /// Sends a request with the TimeOut of maximum value since we don't know the size of the file.
        /// </summary>
        /// <returns>The request with maximum timeout.</returns>
        /// <param name="request">Request.</param>
        /// <param name="relativeUrl">The relative url of the API call.</param>
        /// <param name="requiresAuth">If set to <c>true</c> requires auth.</param>
        /// <typeparam name="TR">The 1st type parameter.</typeparam>
        Task<T> SendRequestWithMaxTimeOut<T, TR>(TR request, string relativeUrl, bool requiresAuth = true)
            where TR : BaseRequest;

        /// <summary>
        /// Download media asynchronous.
        /// </summary>
        /// <returns>Byte array if success.</returns>
        /// <param name="uri">Uri as string.</param>
        Task<byte[]> DownloadMediaAsync(string uri);

        /// <summary>
        /// Changes the client base URL. Later requests use the new address.
        /// </summary>
        void ModifyClientUrl();
    }
}
