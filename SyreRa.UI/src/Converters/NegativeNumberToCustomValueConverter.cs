namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	/// <summary>
	/// Picks NegativeValue for a number below zero and OtherValue for zero, a positive number,
	/// null or a value that is not a number.
	/// </summary>
	public class NegativeNumberToCustomValueConverter : IValueConverter
	{
		public object NegativeValue { get; set; }

		public object OtherValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is IConvertible number && !(value is string) && !(value is bool)
				&& System.Convert.ToDecimal(number, CultureInfo.InvariantCulture) < 0)
				return NegativeValue;

			return OtherValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
