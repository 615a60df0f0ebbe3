/*
 * Gives a binding the tapped item from ItemTappedEventArgs instead of the event arguments
 * themselves.
 */
namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	public class ItemTappedToEventArgsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other value, including null, throws ArgumentException.
			if (!(value is ItemTappedEventArgs e))
				throw new ArgumentException("Expected TappedEventArgs as value", "value");

			return e.Item;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
