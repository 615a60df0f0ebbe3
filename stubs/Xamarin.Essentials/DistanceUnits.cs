// Stand-in for Xamarin.Essentials.DistanceUnits (the units Location.CalculateDistance answers in).
namespace Xamarin.Essentials
{
    /// <summary>
    /// Units a distance between two locations is given in.
    /// </summary>
    public enum DistanceUnits
    {
        /// <summary>Kilometers.</summary>
        Kilometers,

        /// <summary>Statute miles.</summary>
        Miles
    }
}
