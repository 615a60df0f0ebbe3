/*
 * Declares a single permissions read whose catchException argument defaults to true.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Responses.Authorization;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IPermissionsService
    {
        Task<UserPermissions> GetPermissions(bool catchException = true);
    }
}
