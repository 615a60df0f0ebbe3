/*
 * Adds Android-only members to the speech recognition contract: a microphone check and a hook that
 * receives the recognizer activity's result.
 */
using Android.App;
using Android.Content;
using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.Android.Interfaces
{
    public interface ISpeechRecognitionService : ISpeechRecognitionServiceBase
    {
        bool CanRecord();
        void HandleResult(int requestCode, Result resultCode, Intent data);
    }
}
