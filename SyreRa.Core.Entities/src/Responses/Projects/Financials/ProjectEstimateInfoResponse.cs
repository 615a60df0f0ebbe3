/*
 * Returns an estimate's id with its user columns, its change order charges and flags for marking
 * up by row and for using cost codes; both lists stay null unless the sender fills them.
 */
using System.Collections.Generic;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;

namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class ProjectEstimateInfoResponse
    {
        public int EstimateId { get; set; }
        public bool ShowMarkUpByRow { get; set; }
        public List<EstimateUserColumn> EstimateUserColumnList { get; set; }
        public List<ChangeOrderCharge> ChangeOrderChargeList { get; set; }
        public bool UsesCostCodes { get; set; }
    }
}
