/*
 * Chooses a text style for a task state, drawing from the detail style family when IsRowDetail is
 * set and from the subtitle family otherwise. Overdue tasks get red and tasks due today get
 * orange. Scheduled, None, unlisted states and values that aren't states get that family's default
 * style.
 */
using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class TaskItemStateToStyleConvertor : IValueConverter
    {
        public bool IsRowDetail { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object defaultStyle;

            // The default is resolved before the type check, so every exit, including one for a
            // value that isn't a state, returns a style from the same family.
            if (IsRowDetail)
                defaultStyle = Application.Current.Resources["DefaultRowDetailTextStyle"];
            else
                defaultStyle = Application.Current.Resources["DefaultRowSubtitleTextStyle"];

            if (!(value is TaskItemState state)) return defaultStyle;

            switch (state)
            {
                case TaskItemState.Overdue:
                    // Example: Overdue with IsRowDetail true gives RedDetailTextStyle; with
                    // IsRowDetail false it gives RedSubtitleTextStyle.
                    if (IsRowDetail) return Application.Current.Resources["RedDetailTextStyle"];
                    else return Application.Current.Resources["RedSubtitleTextStyle"];
                    
                case TaskItemState.DueToday:
                    if (IsRowDetail) return Application.Current.Resources["OrangeDetailTextStyle"];
                    else return Application.Current.Resources["OrangeSubtitleTextStyle"];
                    
                case TaskItemState.Scheduled:
                case TaskItemState.None:
                    return defaultStyle;

                default:
                    return defaultStyle;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
