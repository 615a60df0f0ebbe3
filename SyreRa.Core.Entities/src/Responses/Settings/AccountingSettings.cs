/*
 * Accounting picklists as GenericListItem lists: accounting codes, contractor units of measure,
 * variance codes and cost types.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Settings
{
    public class AccountingSettings
    {
        public List<GenericListItem> AccountingCodeList { get; set; }

        public List<GenericListItem> ContractorUnitOfMeasureList { get; set; }

        public List<GenericListItem> VarianceCodeList { get; set; }

        public List<GenericListItem> CostTypesList { get; set; }
    }
}
