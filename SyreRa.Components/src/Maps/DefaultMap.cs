/*
 * A Map that holds a collection of CustomPin objects. The collection is created empty in the
 * constructor and can be replaced through the setter.
 */
using MvvmHelpers;

using Xamarin.Forms.Maps;

namespace SyreRa.Components.Maps
{
    public class DefaultMap : Map
    {
        public DefaultMap()
        {
            CustomPins = new ObservableRangeCollection<CustomPin>();
        }

        public ObservableRangeCollection<CustomPin> CustomPins { get; set; }
    }
}
