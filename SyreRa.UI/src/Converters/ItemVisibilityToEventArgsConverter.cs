namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	/// <summary>
	/// Gives a binding the item carried by ItemVisibilityEventArgs instead of the event arguments
	/// themselves.
	/// </summary>
	public class ItemVisibilityToEventArgsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other value, including null, throws ArgumentException.
			if (!(value is ItemVisibilityEventArgs e))
				throw new ArgumentException("Expected ItemVisibilityEventArgs as value", "value");

			return e.Item;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only one-way conversion is supported.
			throw new NotImplementedException();
		}
	}
}
