namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// Picks a value set from XAML by change order status: ApprovedValue for approved or accepted,
	/// DeclinedValue for declined or voided, PendingValue for one awaiting an answer, and
	/// OtherValue for any other status or a value that is not a status.
	/// </summary>
	public class ChangeOrderStatusToCustomValueConverter : IValueConverter
	{
		public object ApprovedValue { get; set; }

		public object DeclinedValue { get; set; }

		public object PendingValue { get; set; }

		public object OtherValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is ChangeOrderStatusType status))
				return OtherValue;

			switch (status)
			{
				case ChangeOrderStatusType.Approved:
				case ChangeOrderStatusType.Accepted:
					return ApprovedValue;
				case ChangeOrderStatusType.Declined:
				case ChangeOrderStatusType.Voided:
				case ChangeOrderStatusType.HasBeenDeclinedOrVoid:
					return DeclinedValue;
				case ChangeOrderStatusType.AwaitingApproval:
					return PendingValue;
				default:
					return OtherValue;
			}
		}

		/// <summary>
		/// Gives nothing back: the row displays bind their styles two-way, and a style maps to no status.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
