/*
 * Wraps a list of BudgetActual records; the constructor starts it empty so callers can add to it
 * or loop over it without a null check.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Financials
{
    public class BudgetActualsResponseData
    {
        public BudgetActualsResponseData()
        {
            BudgetActuals = new List<BudgetActual>();
        }
        
        public List<BudgetActual> BudgetActuals { get; set; }
    }
}
