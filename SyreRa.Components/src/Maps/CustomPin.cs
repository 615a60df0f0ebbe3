/*
 * A map Pin with two added two-way bindable properties: an image source held as a string and a
 * colour that starts as default(Color).
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SyreRa.Components.Maps
{
    public class CustomPin : Pin
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(CustomPin), null, BindingMode.TwoWay);
        public static readonly BindableProperty PinColorProperty = BindableProperty.Create(nameof(PinColor), typeof(Color), typeof(CustomPin), default(Color), BindingMode.TwoWay);

        public CustomPin()
        {
            // The label is set to empty at construction, so Label is not null unless it is later
            // assigned null.
            Label = string.Empty;
        }

        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public Color PinColor
        {
            get => (Color)GetValue(PinColorProperty);
            set => SetValue(PinColorProperty, value);
        }
    }
}
