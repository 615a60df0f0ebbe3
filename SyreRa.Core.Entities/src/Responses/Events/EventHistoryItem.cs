/*
 * One entry in an event history: event and event type ids, association id, acting user, message,
 * and visibility flags for clients and partners.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Events
{
    public class EventHistoryItem
    {
        [DataMember]
        public int AssociationId { get; set; }
        /// <summary>
        /// All four date fields here are strings, not DateTime, so any date comparison or sorting
        /// must parse them first.
        /// </summary>
        [DataMember]
        public string EventDate { get; set; }
        [DataMember]
        public string EventDateDisplay { get; set; }
        [DataMember]
        public int EventId { get; set; }
        [DataMember]
        public int EventTypeId { get; set; }
        [DataMember]
        public bool IsVisibleToClient { get; set; }
        [DataMember]
        public bool IsVisibleToPartner { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string UpdatedForClient { get; set; }
        [DataMember]
        public string UpdatedForContractor { get; set; }
        [DataMember]
        public int UserOId { get; set; }
    }
}
