namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using System.Text;
	using Xamarin.Forms;

	/// <summary>
	/// Writes an enum value as words: underscores become spaces and a capital letter after a small
	/// one starts a new word, so "ScheduleTask" gives "Schedule Task". Null gives an empty text.
	/// </summary>
	public class EnumToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var name = value?.ToString() ?? string.Empty;
			var words = new StringBuilder();

			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];

				if (c == '_')
				{
					words.Append(' ');
					continue;
				}

				if (i > 0 && char.IsUpper(c) && char.IsLower(name[i - 1]))
					words.Append(' ');

				words.Append(c);
			}

			return words.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
