/*
 * Declares one asynchronous call that takes a VersionRequest and returns a string.
 */
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IVersionService
    {
        Task<string> GetNewerVersions(VersionRequest request);
    }
}
