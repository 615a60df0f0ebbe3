// Stand-in for Android.OS.Message (Mono.Android): a message a Handler receives.
namespace Android.OS
{
    /// <summary>
    /// A message for a <see cref="Handler"/>.
    /// </summary>
    public sealed class Message : Java.Lang.Object
    {
        /// <summary>
        /// What the message is about.
        /// </summary>
        public int What { get; set; }
    }
}
