namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Components.MarkupExtensions;
	using SyreRa.Core.Entities.Enums;
	using Xamarin.Forms;

	/// <summary>
	/// The caption of a selection item or selection option budget line says whether it is a
	/// specification or a selection, as the label passed as the parameter holds
	/// IsSpecificationSelectionItem; other lines have none.
	/// </summary>
	public class BudgetLineTypeToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is BudgetLineType type
				&& (type == BudgetLineType.SelectionItemBudgetLine || type == BudgetLineType.SelectionOptionBudgetLine))
				return TranslateExtension.GetValue((parameter as Label)?.Text == bool.TrueString ? "Specification" : "Selection");

			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
