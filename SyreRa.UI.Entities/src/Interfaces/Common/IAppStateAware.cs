/*
 * Lets a type receive the application's start, sleep and resume transitions as awaitable calls.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Common
{
    public interface IAppStateAware
    {
        Task OnResumeApplicationAsync();

        Task OnStartApplicationAsync();

        Task OnSleepApplicationAsync();
    }
}
