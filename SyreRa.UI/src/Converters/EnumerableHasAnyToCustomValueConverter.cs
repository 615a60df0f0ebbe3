namespace SyreRa.UI.Converters
{
	using System;
	using System.Collections;
	using System.Globalization;
	using Xamarin.Forms;

	/// <summary>
	/// Picks HasAnyValue for a collection with at least one item and EmptyValue for an empty
	/// collection, null or anything that is not a collection.
	/// </summary>
	public class EnumerableHasAnyToCustomValueConverter : IValueConverter
	{
		public object HasAnyValue { get; set; }

		public object EmptyValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is IEnumerable items && items.GetEnumerator().MoveNext() ? HasAnyValue : EmptyValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
