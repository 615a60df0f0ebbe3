/*
 * Turns a ConversationVisibilityType into an IsVisible flag for visibility sections, and the
 * conversion works one way only.
 */
namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// A visibility section shows unless its type is NotAvailable.
	/// </summary>
	public class ConversationVisibilityTypeToIsVisibleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or any value that is not the enum also gives true, so only an explicit
			// NotAvailable hides the section.
			return !(value is ConversationVisibilityType type && type == ConversationVisibilityType.NotAvailable);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
