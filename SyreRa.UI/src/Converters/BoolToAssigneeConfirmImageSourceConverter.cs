namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// An assignee's confirmation mark: Confirmed.png for a confirmed assignee, Unconfirmed.png for any
	/// other.
	/// </summary>
	public class BoolToAssigneeConfirmImageSourceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is ScheduleTaskAssigneeConfirmationType.Confirmed ? "Confirmed.png" : "Unconfirmed.png";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
