// Stand-in for Xamarin.Essentials.FeatureNotEnabledException (thrown when the feature is switched off).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Thrown when the feature is switched off.
    /// </summary>
    public class FeatureNotEnabledException : InvalidOperationException
    {
    }
}
