// Stand-in for Xamarin.Forms.Maps.PinType (the kind of place a pin marks).
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// The kind of place a pin marks.
    /// </summary>
    public enum PinType
    {
        /// <summary>Any place.</summary>
        Generic,

        /// <summary>A named place.</summary>
        Place,

        /// <summary>A place the user saved.</summary>
        SavedPin,

        /// <summary>A search result.</summary>
        SearchResult
    }
}
