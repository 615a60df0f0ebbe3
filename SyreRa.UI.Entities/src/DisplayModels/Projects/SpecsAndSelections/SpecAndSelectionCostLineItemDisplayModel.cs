/*
 * Edits one spec-and-selection cost line and keeps a SpecAndSelectionCostLine in step with it:
 * most setters store the value, raise PropertyChanged and copy the value into that saved object.
 * Changing Quantity or UnitCost reprices the line. With extended cost hidden, the total is
 * quantity times unit cost. With it shown, ExtendedCost is set and UpdateTotalCost applies the
 * markups, then the margins and taxes, from MarkupMarginAndTaxDisplayList in list order. Changing
 * the cost type reloads each column's default percentage while extended cost is shown. Both
 * constructors hold off that reload and total repricing until they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections
{
    public class SpecAndSelectionCostLineItemDisplayModel : ObservableObject
    {
        #region Fields

        private decimal _unitCost;
        private decimal _quantity;
        private decimal _extendedCost;
        private decimal _totalCostLineAmount;
        private string _description;
        private string _notes;
        private string _formattedTotalCostLineAmount;
        private SelectableItemDisplayModel _accountingcodeDisplayModel;
        private SelectableItemDisplayModel _selectedCostType;
        private SelectableItemDisplayModel _selectedUnitType;
        private bool _isExtendedCostVisible;
        /// <summary>
        /// False while either constructor runs and true afterwards. While it is false,
        /// UpdateTotalCost and the default-multiplier reload return at once, so the assignments
        /// made during construction neither reprice the line through markups nor overwrite column
        /// rates.
        /// </summary>
        private readonly bool _shouldFireUpdateTotalCost;
        private ObservableRangeCollection<MarkupMarginAndTaxEditorDisplayModel> _markupMarginAndTaxDisplayList;
        /// <summary>
        /// The object that GetSpecAndSelectionCostLineToSave returns. Setters write into it as they
        /// go, so it holds the latest edits without a separate copy step.
        /// </summary>
        private readonly SpecAndSelectionCostLine _specAndSelectionToSave;

        #endregion Fields

        #region Properties

        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableUnitTypes { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();
        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableCostTypes { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Starts a blank line: accounting code TypeId -1, empty cost and unit types, quantity 1
        /// and empty texts. UnitCost stays 0, so repricing gives 1 × 0 = 0, and with extended cost
        /// shown the markup chain is skipped because the flag is still false.
        /// </summary>
        public SpecAndSelectionCostLineItemDisplayModel(bool isExtendedCostVisible)
        {
            _shouldFireUpdateTotalCost = false;
            IsExtendedCostVisible = isExtendedCostVisible;
            MarkupMarginAndTaxDisplayList = new ObservableRangeCollection<MarkupMarginAndTaxEditorDisplayModel>();
            _specAndSelectionToSave = new SpecAndSelectionCostLine();
            AccountingCodeDisplayModel = new SelectableItemDisplayModel { TypeId = -1 };
            SelectedCostType = new SelectableItemDisplayModel();
            SelectedUnitType = new SelectableItemDisplayModel();
            Quantity = 1;
            Description = string.Empty;
            Notes = string.Empty;
            _shouldFireUpdateTotalCost = true;
        }

        /// <summary>
        /// The saved object is new and keeps only TemporaryGuid and EstimateId from costLineToSave,
        /// plus what the setters below write. Cost type, unit type and accounting code are not
        /// taken from costLineToSave, and their properties stay null.
        /// </summary>
        public SpecAndSelectionCostLineItemDisplayModel(SpecAndSelectionCostLine costLineToSave, bool isExtendedCostVisible)
        {
            _shouldFireUpdateTotalCost = false;
            IsExtendedCostVisible = isExtendedCostVisible;
            MarkupMarginAndTaxDisplayList = new ObservableRangeCollection<MarkupMarginAndTaxEditorDisplayModel>();
            _specAndSelectionToSave = new SpecAndSelectionCostLine
            {
                TemporaryGuid = costLineToSave.TemporaryGuid,
                EstimateId = costLineToSave.EstimateId,
            };
            // UnitCost is set while Quantity is still 0, so the first repricing gives 0. The
            // Quantity assignment then computes the real product, for example 4 × 25.00 = 100.00.
            UnitCost = costLineToSave.UnitCost;
            Quantity = costLineToSave.Quantity;
            Description = costLineToSave.Description.TrimEnd();
            Notes = costLineToSave.Notes?.TrimEnd();
            _shouldFireUpdateTotalCost = true;
        }

        #endregion Constructor

        #region Public Properties

        public string Description
        {
            get => _description;
            set
            {
                _description = value;

                OnPropertyChanged(nameof(Description));
                _specAndSelectionToSave.Description = value;
            }
        }

        public ObservableRangeCollection<MarkupMarginAndTaxEditorDisplayModel> MarkupMarginAndTaxDisplayList
        {
            get => _markupMarginAndTaxDisplayList;
            set
            {
                _markupMarginAndTaxDisplayList = value;

                OnPropertyChanged(nameof(MarkupMarginAndTaxDisplayList));
            }
        }

        public SelectableItemDisplayModel SelectedUnitType
        {
            get => _selectedUnitType;
            set
            {
                _selectedUnitType = value;

                OnPropertyChanged(nameof(SelectedUnitType));
                // A null selection is saved as id -1 with an empty name.
                _specAndSelectionToSave.ContractorUnitOfMeasureId = value?.TypeId ?? -1;
                _specAndSelectionToSave.ContractorUnitOfMeasureName = value?.Description ?? string.Empty;
            }
        }

        public SelectableItemDisplayModel SelectedCostType
        {
            get => _selectedCostType;
            set
            {
                // Compared by TypeId, not by reference, so choosing a different object with the
                // same id skips both the default reload and the id write below.
                var costTypeChanged = value?.TypeId != _selectedCostType?.TypeId;

                _selectedCostType = value;

                OnPropertyChanged(nameof(SelectedCostType));

                if (!costTypeChanged)
                    return;

                // Runs after the field is assigned, because the reload reads SelectedCostType to
                // choose each column's default multiplier.
                UpdateEstimateUserColumnMultiplierWithDefaults();
                _specAndSelectionToSave.ContractorEstimateCostTypeId = value?.TypeId ?? -1;
            }
        }

        public decimal Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;

                OnPropertyChanged(nameof(Quantity));
                UpdateExtendedAndTotalCost();
                _specAndSelectionToSave.Quantity = value;
            }
        }

        public decimal UnitCost
        {
            get => _unitCost;
            set
            {
                _unitCost = value;

                OnPropertyChanged(nameof(UnitCost));
                UpdateExtendedAndTotalCost();
                _specAndSelectionToSave.UnitCost = value;
            }
        }

        public decimal ExtendedCost
        {
            get => _extendedCost;
            set
            {
                _extendedCost = value;

                OnPropertyChanged(nameof(ExtendedCost));
                _specAndSelectionToSave.ExtendedCost = value;
            }
        }

        public SelectableItemDisplayModel AccountingCodeDisplayModel
        {
            get => _accountingcodeDisplayModel;
            set
            {
                _accountingcodeDisplayModel = value;
                OnPropertyChanged(nameof(AccountingCodeDisplayModel));
                _specAndSelectionToSave.CostCodeOId = value?.TypeId ?? -1;
                _specAndSelectionToSave.CostCodeName = value?.TypeId == default ? string.Empty : value.Description;
            }
        }

        public string Notes
        {
            get => _notes;
            set
            {
                _notes = value;

                OnPropertyChanged(nameof(Notes));
                _specAndSelectionToSave.Notes = value;
            }
        }

        public bool IsExtendedCostVisible
        {
            get => _isExtendedCostVisible;
            set
            {
                _isExtendedCostVisible = value;

                OnPropertyChanged(nameof(IsExtendedCostVisible));
            }
        }

        public decimal TotalCostLineAmount
        {
            get => _totalCostLineAmount;
            set
            {
                _totalCostLineAmount = value;

                OnPropertyChanged(nameof(TotalCostLineAmount));
                _specAndSelectionToSave.SellPrice = value;
            }
        }

        public string FormattedTotalCostLineAmount
        {
            get => _formattedTotalCostLineAmount;
            set
            {
                _formattedTotalCostLineAmount = value;

                OnPropertyChanged(nameof(FormattedTotalCostLineAmount));
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// With extended cost shown, ExtendedCost is the plain product and the markup chain builds
        /// the total on top of it; with it hidden, the product is the total itself. For example,
        /// Quantity 3 and UnitCost 12.50 give 37.50, either as ExtendedCost or as
        /// TotalCostLineAmount.
        /// </summary>
        private void UpdateExtendedAndTotalCost()
        {
            if (IsExtendedCostVisible)
            {
                ExtendedCost = Quantity * UnitCost;
                UpdateTotalCost();
            }
            else
            {
                TotalCostLineAmount = Quantity * UnitCost;
            }
        }

        /// <summary>
        /// For each column, takes the first default multiplier whose cost type id matches the
        /// selected cost type and stores it as a percentage, so 0.15 becomes a rate of 15. If the
        /// lookup yields nothing, the IsNull branch writes decimal.Zero.
        /// </summary>
        private void UpdateEstimateUserColumnMultiplierWithDefaults()
        {
            if (!IsExtendedCostVisible || !_shouldFireUpdateTotalCost)
                return;

            foreach (var currEstimateUserColumn in MarkupMarginAndTaxDisplayList)
            {
                var defaultUserColumnMultipliers = currEstimateUserColumn.DefaultUserColumnMultipliers?.FirstOrDefault(x => x.ContractorEstimateCostTypeId == SelectedCostType?.TypeId);
                currEstimateUserColumn.PercentageRate = defaultUserColumnMultipliers.IsNull() ? decimal.Zero : defaultUserColumnMultipliers.Multiplier * 100;
            }
        }

        /// <summary>
        /// Clears EstimateUserColumnList and rebuilds it from the current column editors, so
        /// repeated calls do not pile up entries. It returns the same instance the setters keep
        /// updating, not a copy.
        /// </summary>
        public SpecAndSelectionCostLine GetSpecAndSelectionCostLineToSave()
        {
            _specAndSelectionToSave.EstimateUserColumnList.Clear();

            foreach (var currEstimateUserColumn in MarkupMarginAndTaxDisplayList)
            {
                _specAndSelectionToSave.EstimateUserColumnList.Add(currEstimateUserColumn.GetUpdatedEstimateUserColumn());
            }

            return _specAndSelectionToSave;
        }
        #endregion Private Methods

        /// <summary>
        /// Splits the columns, keeping list order, into markups and into margins and taxes; other
        /// calculation types are left out. Markups are applied to ExtendedCost first, then margins
        /// and taxes to that result, which becomes TotalCostLineAmount and the saved SellPrice.
        /// </summary>
        public void UpdateTotalCost()
        {
            if (!IsExtendedCostVisible || !_shouldFireUpdateTotalCost)
                return;

            var percentageDependentMarkups = MarkupMarginAndTaxDisplayList
                .Where(x =>
                    x.MarkupMarginCalculationType == MarkupMarginType.MarkupPercentage
                    || x.MarkupMarginCalculationType == MarkupMarginType.MarkupPercentageInReverse)
                .ToList();

            var percentageDependentMarginAndTaxes = MarkupMarginAndTaxDisplayList
                .Where(x =>
                    x.MarkupMarginCalculationType == MarkupMarginType.MarginPercentage
                    || x.MarkupMarginCalculationType == MarkupMarginType.TaxPercentage)
                .ToList();

            var finalMarkupCost = GetTotalMarkupsPrice(percentageDependentMarkups, ExtendedCost);

            TotalCostLineAmount = GetTotalPriceAfterCalculatingMarginsAndTaxes(percentageDependentMarginAndTaxes, finalMarkupCost);
        }

        /// <summary>
        /// Starts from extendedCost and adds each markup rounded to cents, with halves rounded away
        /// from zero. A fixed amount is taken as is. MarkupPercentage applies to ExtendedCost
        /// alone, while MarkupPercentageInReverse applies to the running total, so order matters:
        /// on 100, a 10% markup then a 5% reverse markup give 110 then 115.50, but the other way
        /// round they give 105 then 115.
        /// </summary>
        private decimal GetTotalMarkupsPrice(List<MarkupMarginAndTaxEditorDisplayModel> allMarkups, decimal extendedCost)
        {
            var totalMarkups = extendedCost;

            foreach (var currEstimateUserColumnSetting in allMarkups)
            {
                if (currEstimateUserColumnSetting.IsFixedAmountSelected)
                {
                    currEstimateUserColumnSetting.TotalEstimateUserColumnAmount = currEstimateUserColumnSetting.FixedAmount;
                }
                else
                {
                    //get user margins/markups amount based on margins/markups percentage
                    switch (currEstimateUserColumnSetting.MarkupMarginCalculationType)
                    {
                        case MarkupMarginType.MarkupPercentage:
                            // Reads the ExtendedCost property, not the parameter; UpdateTotalCost
                            // passes ExtendedCost, so the two match there.
                            currEstimateUserColumnSetting.TotalEstimateUserColumnAmount = ExtendedCost * currEstimateUserColumnSetting.PercentageRate * 0.01m;
                            break;

                        case MarkupMarginType.MarkupPercentageInReverse:
                            currEstimateUserColumnSetting.TotalEstimateUserColumnAmount = totalMarkups * currEstimateUserColumnSetting.PercentageRate * 0.01m;
                            break;
                    }
                }

                // The column keeps its unrounded amount; only the amount added to the total is
                // rounded.
                totalMarkups += Math.Round(currEstimateUserColumnSetting.TotalEstimateUserColumnAmount, 2, MidpointRounding.AwayFromZero);
            }

            return totalMarkups;
        }

        /// <summary>
        /// Starts from the markup total and adds each column rounded to cents. Percentage margins
        /// gross their base up by the summed margin rates, and taxes apply to the markup total plus
        /// the percentage margins computed before them. For example, on 100 a 10% margin then an 8%
        /// tax give a margin of 100 / 0.9 × 10% ≈ 11.11 and a tax of 111.11 × 8% ≈ 8.89, for a
        /// total of 120.00.
        /// </summary>
        private decimal GetTotalPriceAfterCalculatingMarginsAndTaxes(List<MarkupMarginAndTaxEditorDisplayModel> allMarginsAndTaxes, decimal markupsCost)
        {
            var calcTotal = markupsCost;
            var sumMarginsAmount = 0m;

            foreach (var currEstimateUserColumn in allMarginsAndTaxes)
            {
                if (currEstimateUserColumn.IsFixedAmountSelected)
                {
                    currEstimateUserColumn.TotalEstimateUserColumnAmount = currEstimateUserColumn.FixedAmount;
                }
                else
                {
                    //get user margins/markups amount based on margins/markups percentage
                    switch (currEstimateUserColumn.MarkupMarginCalculationType)
                    {
                        case MarkupMarginType.MarginPercentage:
                            // Takes the columns before this one by stopping at the first with the
                            // same EstimateUserColumnId. Their fixed amounts, whether margins or
                            // taxes, join this margin's base, since those earlier columns were set
                            // earlier in this loop.
                            var currentColumnMarkup = allMarginsAndTaxes.TakeWhile(x => x.EstimateUserColumnId != currEstimateUserColumn.EstimateUserColumnId);
                            var finalMarkups = markupsCost
                                               + currentColumnMarkup
                                                   .Where(x => x.IsFixedAmountSelected)
                                                   .Sum(x => x.TotalEstimateUserColumnAmount);
                            // Despite the name, this sums every percentage margin in the list, not
                            // only earlier ones. Margins of 10% and 5% on 100 give 100/0.85 × 10%
                            // ≈ 11.76 and 5.88. Rates that sum to 100 price nothing here; the
                            // save refuses them (-1605).
                            var sumOfPercentageMarginsBefore = allMarginsAndTaxes
                                .Where(x => x.MarkupMarginCalculationType == MarkupMarginType.MarginPercentage && !x.IsFixedAmountSelected)
                                .Sum(x => x.PercentageRate);
                            var denominator = (100.0m - sumOfPercentageMarginsBefore) * 0.01m;

                            currEstimateUserColumn.TotalEstimateUserColumnAmount = denominator == 0 ? 0 : (finalMarkups / denominator) * currEstimateUserColumn.PercentageRate * 0.01m;
                            // Only percentage margins feed sumMarginsAmount, so fixed margins stay
                            // out of the tax base below.
                            sumMarginsAmount += currEstimateUserColumn.TotalEstimateUserColumnAmount;
                            break;

                        case MarkupMarginType.TaxPercentage:
                            // Taxes do not compound: the base leaves out other taxes and fixed
                            // amounts and is rounded to cents before the rate applies.
                            var markupsAndMargins = Math.Round(markupsCost + sumMarginsAmount, 2, MidpointRounding.AwayFromZero);
                            currEstimateUserColumn.TotalEstimateUserColumnAmount = markupsAndMargins * currEstimateUserColumn.PercentageRate * 0.01m;
                            break;
                    }
                }
                calcTotal += Math.Round(currEstimateUserColumn.TotalEstimateUserColumnAmount, 2, MidpointRounding.AwayFromZero);
            }

            return calcTotal;
        }

    }
}
