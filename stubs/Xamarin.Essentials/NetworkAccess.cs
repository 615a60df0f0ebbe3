// Stand-in for Xamarin.Essentials.NetworkAccess (how far the device can reach).
namespace Xamarin.Essentials
{
    /// <summary>
    /// How far the device's network reaches.
    /// </summary>
    public enum NetworkAccess
    {
        /// <summary>Not known.</summary>
        Unknown = 0,

        /// <summary>No network.</summary>
        None = 1,

        /// <summary>The local network only.</summary>
        Local = 2,

        /// <summary>Limited internet, such as behind a sign-in portal.</summary>
        ConstrainedInternet = 3,

        /// <summary>Internet.</summary>
        Internet = 4
    }
}
