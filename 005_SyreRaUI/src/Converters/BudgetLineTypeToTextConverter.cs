namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// The caption of a selection item or selection option budget line is the text of the label
	/// passed as the parameter; other lines have none.
	/// </summary>
	public class BudgetLineTypeToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is BudgetLineType type
				&& (type == BudgetLineType.SelectionItemBudgetLine || type == BudgetLineType.SelectionOptionBudgetLine))
				return (parameter as Label)?.Text ?? parameter as string ?? string.Empty;

			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
