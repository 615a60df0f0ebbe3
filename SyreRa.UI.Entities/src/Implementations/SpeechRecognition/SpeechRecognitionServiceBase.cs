/*
 * Subclasses start recording on their platform and hand recognized text to SetResult, which
 * GetResult later returns.
 */
using SyreRa.UI.Entities.Interfaces.Platform;
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Implementations.SpeechRecognition
{
    public abstract class SpeechRecognitionServiceBase : ISpeechRecognitionServiceBase
    {
        private string _speechTextValue;

        public abstract void StartRecording();

        public async Task<string> GetResult()
        {
            // Returns the text from the latest SetResult call, or null if SetResult has never been
            // called.
            return await Task.FromResult(_speechTextValue);
        }

        public void SetResult(string result)
        {
            _speechTextValue = result;
        }
    }
}
