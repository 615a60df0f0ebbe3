/*
 * Turns a task display status into text decorations: only Completed is struck through, and every
 * other status, null or non-status value gets no decoration.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class TaskDisplayStatusToTextDecorationsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TaskItemDisplayStatus displayStatus)) return TextDecorations.None;

            // The equality test matches Completed alone, so OverdueCompleted is not struck
            // through.
            if (displayStatus == TaskItemDisplayStatus.Completed) return TextDecorations.Strikethrough;


            return TextDecorations.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
