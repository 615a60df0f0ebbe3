using System;

namespace SyreRa.Core.Entities.Interfaces.Proxies
{
    /// <summary>
    /// Wraps the App Center SDK start call. The services given are the ones started.
    /// </summary>
    public interface IAppCenterProxy
    {
        void Start(string appSecret, params Type[] services);

        /// <summary>
        /// Sets user id.
        /// </summary>
        /// <param name="userId"></param>
        void SetUserId(string userId);
    }
}
