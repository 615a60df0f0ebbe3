// Stand-in for Android.Speech.RecognizerIntent (Mono.Android): the speech recognizer's intent names.
namespace Android.Speech
{
    /// <summary>
    /// The action and extras of a speech recognition request and its result.
    /// </summary>
    public static class RecognizerIntent
    {
        /// <summary>Start the speech recognizer.</summary>
        public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";

        /// <summary>The language model.</summary>
        public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";

        /// <summary>Free-form speech.</summary>
        public const string LanguageModelFreeForm = "free_form";

        /// <summary>Silence after which the input is complete, in ms.</summary>
        public const string ExtraSpeechInputCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_COMPLETE_SILENCE_LENGTH_MILLIS";

        /// <summary>Silence after which the input may be complete, in ms.</summary>
        public const string ExtraSpeechInputPossiblyCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_POSSIBLY_COMPLETE_SILENCE_LENGTH_MILLIS";

        /// <summary>Minimum length of the input, in ms.</summary>
        public const string ExtraSpeechInputMinimumLengthMillis = "android.speech.extras.SPEECH_INPUT_MINIMUM_LENGTH_MILLIS";

        /// <summary>How many candidates to return.</summary>
        public const string ExtraMaxResults = "android.speech.extra.MAX_RESULTS";

        /// <summary>The language to recognize.</summary>
        public const string ExtraLanguage = "android.speech.extra.LANGUAGE";

        /// <summary>The recognized candidates, a text list, in the result intent.</summary>
        public const string ExtraResults = "android.speech.extra.RESULTS";
    }
}
