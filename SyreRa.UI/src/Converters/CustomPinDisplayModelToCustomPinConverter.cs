/*
 * Converts between pin display models and map pins in both directions through extension methods.
 * Any other value, including null, is passed through unchanged, so the binding still receives it.
 */
namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using SyreRa.Components.DisplayModels;
	using SyreRa.Components.Extensions;
	using SyreRa.Components.Maps;
	using Xamarin.Forms;

	public class CustomPinDisplayModelToCustomPinConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is CustomPinDisplayModel customPinDisplayModel)
				return customPinDisplayModel.ConvertToCustomPin();
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is CustomPin customPin)
				return customPin.ConvertToCustomPinDisplayModel();
			return value;
		}
	}
}
