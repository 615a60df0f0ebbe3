// Stand-in for Xamarin.Essentials.GeolocationRequest (what a location read asks for).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The accuracy and time limit of a location read.
    /// </summary>
    public class GeolocationRequest
    {
        /// <summary>
        /// Creates a request.
        /// </summary>
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        /// <summary>
        /// The accuracy asked for.
        /// </summary>
        public GeolocationAccuracy DesiredAccuracy { get; set; }

        /// <summary>
        /// How long the read may take.
        /// </summary>
        public TimeSpan Timeout { get; set; }
    }
}
