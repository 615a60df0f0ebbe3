/*
 * A sales opportunity tied to a contact, with its linked project, revenue estimate, lead ids,
 * owning user, sale probability and notes.
 */
using SyreRa.Core.Entities.Responses.Projects;
using System;

namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class ContactOpportunity
    {
        public ProjectBasicInfo AssociatedProject { get; set; }
        /// <summary>
        /// The four date properties are nullable, so an unset date is null rather than
        /// DateTime.MinValue, and callers must check HasValue before using one.
        /// </summary>
        public DateTime? ClosedDate { get; set; }
        public DateTime? ContractDate { get; set; }
        public decimal EstimatedRevenue { get; set; }
        public DateTime? EstimatedSaleDate { get; set; }
        public int LeadRatingId { get; set; }
        public int LeadSourceId { get; set; }
        public int LeadStageId { get; set; }
        public string Notes { get; set; }
        public DateTime? OpenedDate { get; set; }
        public int OpportunityId { get; set; }
        public int OwnedByUserId { get; set; }
        public int ProjectTypeId { get; set; }
        public int SaleProbability { get; set; }
        public string Title { get; set; }
    }
}
