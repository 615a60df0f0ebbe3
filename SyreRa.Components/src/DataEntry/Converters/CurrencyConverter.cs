using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry.Converters
{
    /// <summary>
    /// Shows an amount as money. With a ConverterParameter (the currency symbol, or a Label whose
    /// text is the symbol) the amount gets the symbol and two decimals, so -1234.5 with "$" shows
    /// as "-$1,234.50"; without one it is shown as a plain number for an entry to edit, and the
    /// text typed back is read as a decimal (blank text as no amount).
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            decimal amount;
            if (value is string text)
            {
                // Text that is not a number is shown as it is.
                if (!decimal.TryParse(text, NumberStyles.Number, culture, out amount))
                    return text;
            }
            else
            {
                amount = System.Convert.ToDecimal(value, culture);
            }

            var symbol = parameter is Label label ? label.Text : parameter as string;
            if (symbol == null)
                return amount.ToString(culture);

            var digits = Math.Abs(amount).ToString("N2", culture);
            return amount < 0 ? "-" + symbol + digits : symbol + digits;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return null;

            // A number still being typed ("12." or "-") leaves the amount as it is, so the entry
            // keeps the text instead of having it rewritten to the last whole number.
            if (text.EndsWith(culture.NumberFormat.NumberDecimalSeparator) || !decimal.TryParse(text, NumberStyles.Number, culture, out var amount))
                return Binding.DoNothing;

            return amount;
        }
    }
}
