namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	/// <summary>
	/// Writes a number with Format (a .NET number format such as "0.##"); null gives an empty
	/// text and a value that is not a number is written as it is.
	/// </summary>
	public class NumberToTextConverter : IValueConverter
	{
		public string Format { get; set; } = "0.##";

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is IFormattable number ? number.ToString(Format, culture) : value?.ToString() ?? string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
