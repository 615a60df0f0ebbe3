/*
 * Configures a date picker page. It holds an optional start, finish and pre-selected date, a title
 * and prompt, the weekdays allowed and the holiday dates, and a format string for the chosen date
 * text. Each nullable date may be left unset.
 */
using System;
using System.Collections.Generic;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Shared
{
    public class CalendarPageDataTransfer
    {
        public DateTime? StartDate { get; set; }

        public DateTime? FinishDate { get; set; }

        public string PageTitle { get; set; }

        public string PromptLabelText { get; set; }

        public List<DayOfWeek> AllowedDayOfWeeks { get; set; }

        public List<DateTime> Holidays { get; set; }

        public string SelectedDateTextFormat { get; set; }

        public DateTime? SelectedDate { get; set; }
    }
}
