// Stand-in for Xamarin.Essentials.GeolocationAccuracy (the accuracy a location request asks for).
namespace Xamarin.Essentials
{
    /// <summary>
    /// Accuracy asked of a location request.
    /// </summary>
    public enum GeolocationAccuracy
    {
        /// <summary>The platform's default accuracy.</summary>
        Default = 0,

        /// <summary>About 3000 meters.</summary>
        Lowest = 1,

        /// <summary>About 1000 meters.</summary>
        Low = 2,

        /// <summary>About 100 meters.</summary>
        Medium = 3,

        /// <summary>About 10 meters.</summary>
        High = 4,

        /// <summary>The best the device can give.</summary>
        Best = 5
    }
}
