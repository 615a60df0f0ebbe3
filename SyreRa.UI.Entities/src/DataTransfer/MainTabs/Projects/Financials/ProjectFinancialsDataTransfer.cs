using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.Enums;
using System;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects.Financials
{
    /// <summary>
    /// Data transfer object to use when navigating to Project Financilas Page.
    /// </summary>
    public class ProjectFinancialsDataTransfer
    {
        /// <summary>
        /// Get/set the request type.
        /// </summary>
        public LoadDataRequest RequestType { set; get; }
        /// <summary>
        /// Get/set the response type.
        /// </summary>
        public LoadDataResponse ResponseType { set; get; }
        /// <summary>
        /// Get/set the exceptio to show in error state.
        /// </summary>
        public Exception Exception { set; get; }
        /// <summary>
        /// Get/set the financial information passed to the destination page.
        /// </summary>
        public ProjectFinancialsSummaryBudgetData FinancialData { set; get; }
    }
}
