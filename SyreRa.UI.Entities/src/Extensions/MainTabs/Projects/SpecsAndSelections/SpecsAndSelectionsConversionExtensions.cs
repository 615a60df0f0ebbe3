/*
 * Converts specs and selections categories, cost lines and estimate user columns into the generic
 * row display models used by those screens. Money is formatted through GetCurrencyString with a
 * caller-supplied currency symbol.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;

namespace SyreRa.UI.Entities.Extensions.MainTabs.Projects.SpecsAndSelections
{
    public static class SpecsAndSelectionsConversionExtensions
    {

        public static SelectableItemDisplayModel GetCategoryDisplayModel(this SpecAndSelectionCategory specAndSelectionCategory, bool isSelected = false)
        {
            return new SelectableItemDisplayModel()
            {
                Description = specAndSelectionCategory.Name,
                TypeId = specAndSelectionCategory.ItemId,
                IsSelected = isSelected
            };
        }

        public static DefaultTwoRowAmountDisplayModel GetCostLineDisplayModel(this SpecAndSelectionCostLine costLine, string currencySymbol)
        {
            // The unit of measure name, when present, gets a trailing space so the format string
            // reads naturally either way. Quantity 2.5 with unit "hr" gives "2.5 hr x " before the
            // unit cost, while a blank unit gives "2.5 x ". The 0.### format keeps at most three
            // decimals, so 1.23456 shows as 1.235.
            var ofText = costLine.ContractorUnitOfMeasureName.IsBlank() ? string.Empty : costLine.ContractorUnitOfMeasureName + " ";
            return new DefaultTwoRowAmountDisplayModel()
            {
                PrimaryText = costLine.Description,
                Amount = costLine.SellPrice,
                SecondaryText = string.Format("{0:0.###} {1}x {2}", costLine.Quantity, ofText, costLine.UnitCost.GetCurrencyString(currencySymbol)),
                TemporaryGuid = costLine.TemporaryGuid
            };
        }

        /// <summary>
        /// Overload for the cost line item model. The extended-cost visibility flag goes to the
        /// constructor, and the formatted extended cost is filled only when
        /// setFormattedCostLineAmount is true; otherwise it is empty.
        /// </summary>
        public static SpecAndSelectionCostLineItemDisplayModel GetCostLineDisplayModel(this SpecAndSelectionCostLine costLine, string currencySymbol, bool isExtendedCostVisble, bool setFormattedCostLineAmount)
        {
            return new SpecAndSelectionCostLineItemDisplayModel(isExtendedCostVisble)
            {
                Description = costLine.Description,
                FormattedTotalCostLineAmount = setFormattedCostLineAmount ? costLine.ExtendedCost.GetCurrencyString(currencySymbol) : string.Empty
            };
        }

        /// <summary>
        /// The charge amount appears as chevron text only when showUserColumnCharge is true.
        /// </summary>
        public static DefaultTwoRowDisplayModel GetBasicEstimateUserColumnDisplay(this EstimateUserColumn estimateUserColumn, string currencySymbol, bool showUserColumnCharge)
        {
            return new DefaultTwoRowDisplayModel()
            {
                PrimaryText = estimateUserColumn.ChargeName,
                ChevronText = showUserColumnCharge ? estimateUserColumn.Amount.GetCurrencyString(currencySymbol) : string.Empty
            };
        }
    }
}
