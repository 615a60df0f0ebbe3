namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// True for the budget lines that open more details: selection items, selection options and
	/// change orders.
	/// </summary>
	public class BudgetLineTypeToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is BudgetLineType type
				&& (type == BudgetLineType.SelectionItemBudgetLine
					|| type == BudgetLineType.SelectionOptionBudgetLine
					|| type == BudgetLineType.ChangeOrder);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
