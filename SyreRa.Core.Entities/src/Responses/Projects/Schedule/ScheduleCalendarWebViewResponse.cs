/*
 * Carries one calendar web view event: its CalendarWebViewEventType, the selected task and project
 * ids, and the date the calendar was showing.
 */
using System;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
    public class ScheduleCalendarWebViewResponse
    {
        public CalendarWebViewEventType EventType { get; set; }
        public int SelectedTaskId { get; set; }
        public int ProjectId { get; set; }
        public DateTime CurrentCalendarViewDateTime { get; set; }
    }
}
