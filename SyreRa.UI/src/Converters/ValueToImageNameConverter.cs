namespace SyreRa.UI.Converters
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	/// <summary>
	/// Names the image of a value: Prefix, the value's text in lower case, then Suffix; for
	/// example Prefix "file_", the extension "PDF" and Suffix ".png" give "file_pdf.png". A null
	/// or blank value gives DefaultImage.
	/// </summary>
	public class ValueToImageNameConverter : IValueConverter
	{
		public string Prefix { get; set; } = string.Empty;

		public string Suffix { get; set; } = string.Empty;

		public string DefaultImage { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var text = value?.ToString()?.Trim().TrimStart('.');

			if (string.IsNullOrEmpty(text))
				return DefaultImage;

			return Prefix + text.ToLowerInvariant() + Suffix;
		}

		/// <summary>
		/// An image name gives no value back; the source is left as it is when a two-way target
		/// changes.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
