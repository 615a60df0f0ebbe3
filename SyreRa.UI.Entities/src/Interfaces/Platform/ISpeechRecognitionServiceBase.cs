/*
 * Declares a recording contract with a synchronous SetResult and an asynchronous GetResult, both
 * of which carry a string.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface ISpeechRecognitionServiceBase
    {
        void StartRecording();
        Task<string> GetResult();
        void SetResult(string result);
    }
}
