/*
 * Starts or cancels all of the app's background jobs together through one pair of calls.
 */
namespace SyreRa.Core.Entities.Interfaces.BackgroundServices
{
    public interface ISyreRaJobManager
    {
        void StartAll();

        void CancelAll();
    }
}
