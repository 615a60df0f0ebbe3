/*
 * Runs speech recognition by launching the system recognizer activity from MainActivity.Instance
 * and turning its result into one string. StartRecording only starts the activity. The transcript
 * arrives later, when HandleResult is called with the activity result and passes it to the base
 * class's SetResult.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Speech;
using Java.Util;
using SyreRa.Android.Interfaces;
using SyreRa.UI.Entities.Implementations.SpeechRecognition;

namespace SyreRa.Android.Platform
{
    public class SpeechRecognitionService : SpeechRecognitionServiceBase, ISpeechRecognitionService
    {
        public bool CanRecord()
        {
            return PackageManager.FeatureMicrophone == "android.hardware.microphone";
        }

        public override void StartRecording()
        {
            var intent = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            intent.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);
            // Input ends after 1500 ms of silence, and the requested minimum speech input length
            // is 15000 ms.
            intent.PutExtra(RecognizerIntent.ExtraSpeechInputCompleteSilenceLengthMillis, 1500);
            intent.PutExtra(RecognizerIntent.ExtraSpeechInputPossiblyCompleteSilenceLengthMillis, 1500);
            intent.PutExtra(RecognizerIntent.ExtraSpeechInputMinimumLengthMillis, 15000);
            // At most one transcription is requested, which HandleResult reads as matches[0].
            intent.PutExtra(RecognizerIntent.ExtraMaxResults, 1);
            intent.PutExtra(RecognizerIntent.ExtraLanguage, Locale.Default);

            // Request code 0; the result returns to MainActivity's activity-result callback with
            // this code.
            MainActivity.Instance.StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// requestCode is not inspected. An Ok result with at least one match yields the first
        /// match, while a cancelled result or an empty list yields null.
        /// </summary>
        public void HandleResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                IList<string> matches = data.GetStringArrayListExtra(RecognizerIntent.ExtraResults);
                if (matches.Count != 0)
                {
                    SetResult(matches[0]);
                    return;
                }
            }

            SetResult(null);
        }
    }
}
