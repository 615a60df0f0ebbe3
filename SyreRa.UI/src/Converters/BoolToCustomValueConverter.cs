namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	/// <summary>
	/// Picks TrueValue for true and FalseValue for anything else (false, null or another type).
	/// </summary>
	public class BoolToCustomValueConverter : IValueConverter
	{
		public object TrueValue { get; set; }

		public object FalseValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is bool flag && flag ? TrueValue : FalseValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
