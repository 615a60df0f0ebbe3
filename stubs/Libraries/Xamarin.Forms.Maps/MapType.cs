// Stand-in for Xamarin.Forms.Maps.MapType (how the map is drawn).
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// How the map is drawn.
    /// </summary>
    public enum MapType
    {
        /// <summary>Streets.</summary>
        Street,

        /// <summary>Satellite images.</summary>
        Satellite,

        /// <summary>Satellite images with streets.</summary>
        Hybrid
    }
}
