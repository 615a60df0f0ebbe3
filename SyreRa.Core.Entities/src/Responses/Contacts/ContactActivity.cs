/*
 * One activity logged against a contact: description, numeric status, activity and completion
 * dates, and the IsActivityTimeUnspecified flag.
 */
using System;

namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class ContactActivity
	{
		public bool IsActivityTimeUnspecified { get; set; }
		public DateTime ActivityDateTime { get; set; }
		public DateTime CompletedDate { get; set; }
		public int ContactActivityId { get; set; }
		public int ContactActivityStatus { get; set; }
		public string Description { get; set; }
	}
}
