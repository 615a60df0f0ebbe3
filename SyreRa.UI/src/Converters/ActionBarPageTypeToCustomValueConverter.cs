/*
 * Maps an action-bar page type to one of three values that the caller supplies in its properties,
 * so one binding can choose a value for each page type.
 */
namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.UI.Entities.Enums;
	using Xamarin.Forms;

	public class ActionBarPageTypeToCustomValueConverter : IValueConverter
	{
		public object AddItemsValue { get; set; }

		public object NoneValue { get; set; }

		public object ProjectOverviewValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value yields NoneValue instead of reaching the enum cast below.
			if (value == null)
				return NoneValue;

			var pageType = (ActionBarPageType)value;
			switch (pageType)
			{
				case ActionBarPageType.AddItems:
					return AddItemsValue;
				case ActionBarPageType.ProjectOverview:
					return ProjectOverviewValue;
				case ActionBarPageType.None:
				// Any page type without its own case also falls back to NoneValue.
				default:
					return NoneValue;
			}
		}

		/// <summary>
		/// The value is passed back unchanged; the mapping is not reversed.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
