namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// A visibility setting can be changed unless its type is ViewOnly or NotAvailable.
	/// </summary>
	public class ConversationVisibilityTypeToIsEnabledConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return !(value is ConversationVisibilityType type
				&& (type == ConversationVisibilityType.ViewOnly || type == ConversationVisibilityType.NotAvailable));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
