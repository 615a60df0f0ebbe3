// Stand-in for Android.Webkit.IValueCallback (Mono.Android): a callback receiving one value.
namespace Android.Webkit
{
    /// <summary>
    /// Receives a value when an operation ends.
    /// </summary>
    public interface IValueCallback
    {
        /// <summary>
        /// Called with the result.
        /// </summary>
        void OnReceiveValue(Java.Lang.Object value);
    }
}
