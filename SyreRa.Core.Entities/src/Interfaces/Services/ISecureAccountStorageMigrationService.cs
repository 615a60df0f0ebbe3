/*
 * Declares account storage grouped by a service id, with calls to clear, save and find UserData
 * accounts. It also has a separate string key-value get and set, where SetAsync reports success as
 * a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Responses.Authentication;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface ISecureAccountStorageMigrationService
    {
        Task ClearAccountStoreAsync(string serviceId);
        Task SaveAsync(UserData account, string serviceId);
        Task<List<UserData>> FindAccountsForServiceAsync(string serviceId);
        Task<bool> SetAsync(string key, string value);
        Task<string> GetAsync(string key);
    }
}
