// Stand-in for Xamarin.Forms.Maps.Pin (a marked place on a map).
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A place marked on the map.
    /// </summary>
    public class Pin : Element
    {
        /// <summary>Backs <see cref="Label"/>.</summary>
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));

        /// <summary>Backs <see cref="Address"/>.</summary>
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));

        /// <summary>Backs <see cref="Type"/>.</summary>
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), default(PinType));

        /// <summary>Backs <see cref="Position"/>.</summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        /// <summary>Title of the pin.</summary>
        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        /// <summary>Address shown with the pin.</summary>
        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        /// <summary>Kind of place.</summary>
        public PinType Type
        {
            get => (PinType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        /// <summary>Where the pin stands.</summary>
        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>The app's own id for the pin.</summary>
        public object MarkerId { get; set; }
    }
}
