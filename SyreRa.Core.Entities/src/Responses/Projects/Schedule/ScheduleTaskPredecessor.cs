/*
 * Links two schedule tasks, giving the from and to tasks' ids and sequence numbers, the from
 * task's name and dates, a predecessor type, and a lag with its lag type.
 */
using System;
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Responses.Projects.Schedule
{
    public class ScheduleTaskPredecessor
    {
        public string FromTaskName { get; set; }
        public DateTime FromTaskStartDate { get; set; }
        public DateTime FromTaskFinishDate { get; set; }
        public int FromSequenceNumber { get; set; }
        public int FromTaskOId { get; set; }
        /// <summary>
        /// Lag is a whole number that is read together with LagType.
        /// </summary>
        public int Lag { get; set; }
        public PredecessorLagType LagType { get; set; }
        public int PredecessorId { get; set; }
        public PredecessorType PredecessorType { get; set; }
        public int ToSequenceNumber { get; set; }
        public int ToTaskOId { get; set; }
        public int WorkDays { get; set; }
        public int PercentComplete { get; set; }
    }
}
