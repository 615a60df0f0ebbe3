// Stand-in for Android.App.RemoteInput (Mono.Android): text typed into a notification action.
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A text field on a notification action. What the user typed travels in the action's intent.
    /// </summary>
    public sealed class RemoteInput : Java.Lang.Object
    {
        private const string ResultsExtra = "android.remoteinput.resultsData";

        internal RemoteInput(string resultKey, string label)
        {
            ResultKey = resultKey;
            Label = label;
        }

        /// <summary>
        /// The key the typed text is stored under.
        /// </summary>
        public string ResultKey { get; }

        /// <summary>
        /// The hint shown in the field.
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Puts what the user typed (<paramref name="results"/>, by result key) into
        /// <paramref name="intent"/>, as the system does before sending the action's intent.
        /// </summary>
        public static void AddResultsToIntent(RemoteInput[] remoteInputs, Intent intent, Bundle results)
        {
            var kept = new Bundle();
            foreach (RemoteInput input in remoteInputs)
            {
                if (results.ContainsKey(input.ResultKey))
                {
                    kept.Put(input.ResultKey, results.Get(input.ResultKey));
                }
            }

            intent.PutExtra(ResultsExtra, kept);
        }

        /// <summary>
        /// What the user typed, by result key, or null when the intent carries no typed text.
        /// </summary>
        public static Bundle GetResultsFromIntent(Intent intent) => intent.Extras?.Get(ResultsExtra) as Bundle;
    }
}
