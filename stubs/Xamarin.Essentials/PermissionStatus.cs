// Stand-in for Xamarin.Essentials.PermissionStatus (the answer to a permission check).
namespace Xamarin.Essentials
{
    /// <summary>
    /// State of a permission.
    /// </summary>
    public enum PermissionStatus
    {
        /// <summary>Not asked yet.</summary>
        Unknown,

        /// <summary>Refused.</summary>
        Denied,

        /// <summary>The feature is switched off.</summary>
        Disabled,

        /// <summary>Given.</summary>
        Granted
    }
}
