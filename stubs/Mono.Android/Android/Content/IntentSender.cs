// Stand-in for Android.Content.IntentSender (Mono.Android): a callback intent handed to the system.
namespace Android.Content
{
    /// <summary>
    /// An intent the system sends back when an operation succeeds.
    /// </summary>
    public sealed class IntentSender : Java.Lang.Object
    {
    }
}
