/*
 * Edits one estimate user column. Setters write their values into a private EstimateUserColumn as
 * they change, and GetUpdatedEstimateUserColumn adds the calculation type, id and multiplier list
 * to that same instance before returning it. SelectedType switches between fixed-amount and
 * percentage mode, and the UpdateTotalCost callback runs after changes to the fixed amount, rate
 * or mode so its owner can recompute totals.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SyreRa.UI.Entities.DisplayModels.Projects.Financials
{
    public class MarkupMarginAndTaxEditorDisplayModel : ObservableObject
    {
        #region Private Members

        private SelectableItemDisplayModel _selectedType;

        private decimal _fixedAmount;

        private decimal _percentRate;

        private decimal _totalEstimateUserColumnAmount;

        private bool _isFixedAmountSelected;

        private string _chargeName;

        private readonly EstimateUserColumn _currentEstimateUserColumn;

        #endregion Private Members

        public ObservableRangeCollection<SelectableItemDisplayModel> AvailableCalculationTypes { get; set; } = new ObservableRangeCollection<SelectableItemDisplayModel>();

        public MarkupMarginAndTaxEditorDisplayModel()
        {
            _currentEstimateUserColumn = new EstimateUserColumn();
            // Starts as Fixed; SelectedType does not update it, so it changes only when a caller
            // assigns it.
            MarkupMarginCalculationType = MarkupMarginType.Fixed;
        }

        #region Public Properties
        public string ChargeName
        {
            get => _chargeName;
            set
            {
                _chargeName = value;
                OnPropertyChanged();
                _currentEstimateUserColumn.ChargeName = value;
            }
        }

        public SelectableItemDisplayModel SelectedType
        {
            get => _selectedType; set
            {
                _selectedType = value;
                OnPropertyChanged();
                // TypeId 2 turns fixed-amount mode on and any other id turns it off; a null value
                // throws here after the field has been stored and notified.
                IsFixedAmountSelected = value.TypeId == 2;
            }
        }

        public decimal TotalEstimateUserColumnAmount
        {
            get => _totalEstimateUserColumnAmount;
            set
            {
                _totalEstimateUserColumnAmount = value;
                OnPropertyChanged();
                _currentEstimateUserColumn.Amount = value;
            }
        }

        public int EstimateUserColumnId { get; set; }

        public decimal FixedAmount
        {
            get => _fixedAmount;
            set
            {
                _fixedAmount = value;
                OnPropertyChanged();
                // Copies into TotalEstimateUserColumnAmount, which writes the column's Amount,
                // before the callback runs: FixedAmount = 150 sets Amount to 150 and then calls
                // UpdateTotalCost.
                TotalEstimateUserColumnAmount = FixedAmount;
                UpdateTotalCost?.Invoke();
            }
        }

        public decimal PercentageRate
        {
            get => _percentRate;
            set
            {
                _percentRate = value;
                OnPropertyChanged();
                // The callback runs before Multiplier is written, so a handler reading the column
                // still sees the old multiplier; for PercentageRate = 15 the multiplier becomes
                // 0.15 only afterwards.
                UpdateTotalCost?.Invoke();
                _currentEstimateUserColumn.Multiplier = value / 100;
            }
        }

        public bool IsFixedAmountSelected
        {
            get => _isFixedAmountSelected;
            private set
            {
                _isFixedAmountSelected = value;
                OnPropertyChanged();
                UpdateTotalCost?.Invoke();
                // Percentage mode marks the value as calculated and fixed mode as not; as with the
                // rate, the callback runs before this flag is written.
                _currentEstimateUserColumn.ValueIsCalculated = !value;
            }
        }

        public List<EstimateCostTypeMultiplier> DefaultUserColumnMultipliers { get; set; }

        public MarkupMarginType MarkupMarginCalculationType { get; set; }

        public Action UpdateTotalCost { get; set; }



        #endregion Public Properties


        #region Public Methods

        /// <summary>
        /// Returns the same instance on every call, with DefaultUserColumnMultipliers attached by
        /// reference.
        /// </summary>
        public EstimateUserColumn GetUpdatedEstimateUserColumn()
        {
            _currentEstimateUserColumn.CalculationType = MarkupMarginCalculationType;
            _currentEstimateUserColumn.EstimateUserColumnId = EstimateUserColumnId;
            _currentEstimateUserColumn.CostTypeMultiplierList = DefaultUserColumnMultipliers;
            return _currentEstimateUserColumn;
        }

        #endregion Public Methods

    }
}
