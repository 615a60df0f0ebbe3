// Stand-in for Xamarin.Forms.Maps.Map: holds its pins and the region it was moved to (it draws no
// map).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A map with pins.
    /// </summary>
    public class Map : View
    {
        /// <summary>Backs <see cref="MapType"/>.</summary>
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), default(MapType));

        /// <summary>How the map is drawn.</summary>
        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        /// <summary>The pins on the map.</summary>
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>The region in view: the one last moved to, null before any move.</summary>
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// Brings the region into view.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
