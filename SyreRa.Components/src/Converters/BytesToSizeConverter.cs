using System;
using System.Globalization;
using SyreRa.Components.Chat;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    /// <summary>
    /// Multi-binding converter that shows a file size in <see cref="Unit"/>s, e.g. "12.5 KB". The
    /// first value is the size in bytes; the values after it are flags for the file's upload
    /// state in <see cref="CommentFileModelState"/> order, and a flagged state other than
    /// Uploaded is named after the size: "12.5 KB (Uploading)".
    /// </summary>
    public class BytesToSizeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Bytes in one unit; 1024 by default.
        /// </summary>
        public double BytesPerUnit { get; set; } = 1024;

        /// <summary>
        /// Name of the unit; "KB" by default.
        /// </summary>
        public string Unit { get; set; } = "KB";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || !(values[0] is IConvertible bytes))
                return string.Empty;

            var text = (bytes.ToDouble(culture) / BytesPerUnit).ToString("0.#", culture) + " " + Unit;

            for (var index = 1; index < values.Length; index++)
            {
                var state = (CommentFileModelState)(index - 1);
                if (values[index] is bool flagged && flagged && state != CommentFileModelState.Uploaded)
                    return text + " (" + state + ")";
            }

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
