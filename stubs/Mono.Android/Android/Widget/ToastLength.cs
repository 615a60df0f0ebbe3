// Stand-in for Android.Widget.ToastLength (Mono.Android): how long a toast stays.
namespace Android.Widget
{
    /// <summary>
    /// How long a toast stays.
    /// </summary>
    public enum ToastLength
    {
        /// <summary>About 2 seconds.</summary>
        Short = 0,

        /// <summary>About 3.5 seconds.</summary>
        Long = 1
    }
}
