/*
 * Declares two feature checks, one by contractor id and one from a GetReleaseToggleEnabledRequest,
 * both returning a string.
 */
using System.Threading.Tasks;
using SyreRa.Core.Entities.Requests.Features;

namespace SyreRa.Core.Entities.Interfaces.Services
{
    public interface IFeatureService
    {
        Task<string> GetFeatureStatus(int contractorId);
        Task<string> GetReleaseToggleEnabled(GetReleaseToggleEnabledRequest request);
    }
}
