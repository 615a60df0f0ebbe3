// Stand-in for Android.App.IntentFilterAttribute (Mono.Android): the intents a component answers.
using System;

namespace Android.App
{
    /// <summary>
    /// The intent actions an activity, service or receiver answers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// A filter for <paramref name="actions"/>.
        /// </summary>
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        /// <summary>The actions.</summary>
        public string[] Actions { get; }
    }
}
