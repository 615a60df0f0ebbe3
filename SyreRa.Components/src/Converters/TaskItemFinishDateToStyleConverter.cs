using System;
using System.Globalization;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Converters
{
    public class TaskItemFinishDateToStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Read on every call, so this resource is required even when the input is invalid.
            var defaultStyle = Application.Current.Resources["DefaultRowSubtitleTextStyle"];

            // The binding must supply a due date paired with a display status; anything else gets
            // the default style.
            if (!(value is Tuple<DateTime, TaskItemDisplayStatus> tuple)) return defaultStyle;


            //If the task is one completed or approved, then it shouldn't be making the label appear red or orange
            TaskItemDisplayStatus displayStatus = tuple.Item2;
                     
            // Only the two overdue statuses are coloured here.
            if (displayStatus != TaskItemDisplayStatus.OverdueActive && displayStatus != TaskItemDisplayStatus.OverdueCompleted)  return defaultStyle; //not active

            // Only the date part is compared, against the device's local today, so the time of day
            // has no effect.
            var dueDate = tuple.Item1;

            //orange for it's due today or it's not overdue
            if (dueDate.Date == DateTime.Today.Date || ((displayStatus == TaskItemDisplayStatus.OverdueCompleted) && (dueDate.Date > DateTime.Today.Date) ) ) return Application.Current.Resources["OrangeSubtitleTextStyle"];

            //red for overdue
            if (dueDate.Date < DateTime.Today.Date) return Application.Current.Resources["RedSubtitleTextStyle"];
            
            // Reached for an OverdueActive task whose due date is still in the future.
            return defaultStyle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
