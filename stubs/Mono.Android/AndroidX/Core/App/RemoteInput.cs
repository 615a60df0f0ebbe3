// Stand-in for AndroidX.Core.App.RemoteInput (AndroidX.Core): a text field on a notification action.
namespace AndroidX.Core.App
{
    /// <summary>
    /// A text field on a notification action.
    /// </summary>
    public sealed class RemoteInput : Java.Lang.Object
    {
        private RemoteInput(string resultKey, string label)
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

        internal Android.App.RemoteInput ToPlatform() => new Android.App.RemoteInput(ResultKey, Label);

        /// <summary>
        /// Builds a <see cref="RemoteInput"/>.
        /// </summary>
        public sealed class Builder : Java.Lang.Object
        {
            private readonly string _resultKey;
            private string _label;

            /// <summary>
            /// A field whose text is stored under <paramref name="resultKey"/>.
            /// </summary>
            public Builder(string resultKey)
            {
                _resultKey = resultKey;
            }

            /// <summary>Sets the hint.</summary>
            public Builder SetLabel(Java.Lang.ICharSequence label)
            {
                _label = label?.ToString();
                return this;
            }

            /// <summary>The field.</summary>
            public RemoteInput Build() => new RemoteInput(_resultKey, _label);
        }
    }
}
