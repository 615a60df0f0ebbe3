/*
 * A charge header text paired with its numeric ChargeTypeId.
 */
using SyreRa.Core.Entities.Responses.Projects.Shared;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrderCharge
    {
        [DataMember]
        public string HeaderText { get; set; }
        [DataMember]
        public int ChargeTypeId { get; set; }
    }
}
