/*
 * One approval action on a change order: its date, the resulting status, the reason, and the
 * acting user's id, display name and user type.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderApproval
    {
        [DataMember]
        public DateTime ActionDate { get; set; }
        [DataMember]
        public ChangeOrderStatusType Status { get; set; }
        /// <summary>
        /// Read from and written to JSON under the key Name.
        /// </summary>
        [DataMember]
        [JsonProperty("Name")]
        public string UserDisplayName { get; set; }
        [DataMember]
        public string Reason { get; set; }
        [DataMember]
        public int UserOId { get; set; }
        [DataMember]
        public UserType ApprovalUserType { get; set; }
    }
}
