// Stand-in for Xamarin.Forms.Maps.MapSpan (the part of the map in view).
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A region of the map: its center and how far it reaches from there.
    /// </summary>
    public class MapSpan
    {
        /// <summary>
        /// Creates the region around the center.
        /// </summary>
        public MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>Center of the region.</summary>
        public Position Center { get; }

        /// <summary>How far the region reaches from its center.</summary>
        public Distance Radius { get; }

        /// <summary>
        /// The region reaching the given distance around the center.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }
}
