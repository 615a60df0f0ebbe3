// Stand-in for Xamarin.Essentials.FeatureNotSupportedException (thrown when the device does not have the feature).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Thrown when the device does not have the feature.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
