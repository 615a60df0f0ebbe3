/*
 * Pairs a request naming one project with a response that lists the project's working weekdays and
 * the contractor's holiday dates.
 */
using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectWorkDayScheduleRequest : BaseRequest
    {
        public int ProjectId { get; set; }
    }
    
    public class ProjectWorkDayScheduleResponse
    {
        public List<DayOfWeek> ProjectWorkDays { get; set; }
        
        public List<DateTime> ContractorHolidayList { get; set; }
    }
}
