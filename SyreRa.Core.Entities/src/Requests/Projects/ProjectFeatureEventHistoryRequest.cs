/*
 * Requests the event history of one association, given its id and the kind of association it is.
 */
using System.Runtime.Serialization;
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Requests.Projects
{
    public class ProjectFeatureEventHistoryRequest : BaseRequest
    {
        [DataMember]
        public int AssociationId { get; set; }
        [DataMember]
        public EventAssociationType EventAssociationType { get; set; }
    }
}
