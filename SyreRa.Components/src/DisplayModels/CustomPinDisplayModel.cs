/*
 * Holds the data for one map pin as bindable properties. Every setter goes through SetProperty
 * from MvvmHelpers' ObservableObject, which stores the value and raises PropertyChanged so bound
 * views refresh. Address, Id, ImageSource and Label are plain strings, PinColor is a Xamarin.Forms
 * Color, and Type is an int. The class only carries state and has no logic of its own.
 */
using SyreRa.Core.Entities.Responses;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.Components.DisplayModels
{
    public class CustomPinDisplayModel : ObservableObject
    {
        private string _address;
        private string _id;
        private string _imageSource;
        private string _label;
        private Color _pinColor;
        private int _type;
        private Position _position;

        public string Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public Color PinColor
        {
            get => _pinColor;
            set => SetProperty(ref _pinColor, value);
        }

        public int Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public Position Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }
    }
}
