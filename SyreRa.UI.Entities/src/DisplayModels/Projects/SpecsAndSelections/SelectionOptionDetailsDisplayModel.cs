/*
 * Builds the bindable state for one option of a spec or selection item, turning the option, its
 * item and the list-level settings into display strings, visibility flags and action flags. The
 * constructor takes one of two paths. Declined options get a zero price and hidden budget columns
 * through SetDeclineUIElement. Other options copy visibility settings from the list response,
 * format their prices and work out the allowance, separator and editability flags. Both paths end
 * in SetSelectedStateOptions, which sets the description, the selected icon and the make, clear
 * and update actions.
 */
using System.Linq;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Requests.Projects.SpecsAndSelections;
using SyreRa.Core.Entities.Responses.Projects.SpecsAndSelections;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Extensions.MainTabs.Projects.SpecsAndSelections;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections
{
    /// <summary>
    /// Every setter below assigns its field and then calls OnPropertyChanged, even when the value
    /// is unchanged, so bound views refresh on each assignment.
    /// </summary>
    public class SelectionOptionDetailsDisplayModel : ObservableObject
    {
        private bool _canUserMakeSelection;
        private string _description;
        private string _choiceSelectedStateIcon;
        private string _clientPriceLabelText;
        /// <summary>
        /// Has no property of its own. It is written only in SetSelectedStateOptions, after the
        /// permission check, and read only by SetIsMakeSelectionActionDisabled. It stays false when
        /// the user may not update the choice, so the make-selection action is then never disabled
        /// by an empty description.
        /// </summary>
        private bool _isFreeFormChoice;
        private bool _canUserClearChoice;
        private bool _isChoiceUpdatingStateVisible;
        private bool _isChoiceUpdatingActivityIndicatorVisible;
        private bool _isRevisedBudgetVisible;
        private bool _isClientPriceVisible;
        private bool _isDifferenceFromBudgetVisible;
        private bool _isOriginalBudgetVisible;
        private bool _showLineItems;
        private bool _isOptionPriceVisible;
        private bool _isOptionDescriptionEditable;
        private bool _isDescriptionVisible;
        private bool _canUserUpdateAndClearSelection;
        private bool _isMakeSelectionActionDisabled;
        private string _formttedTotalOptionPrice;
        private string _formattedClientPrice;
        private string _formattedRevisedBudgetPrice;
        private string _formattedDifferenceFromBudgetPrice;
        private decimal _originalBudgetPrice;
        private string _allowanceAmount;
        private bool _shouldShowAllowance;
        private bool _shouldShowClientPricesSepatarator;
        /// <summary>
        /// Both collections start empty so bindings get an empty list rather than null. This
        /// matters on the declined path, which never assigns either list.
        /// </summary>
        private ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel> _costLineDisplayModel =
            new ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel>();
        private ObservableRangeCollection<DefaultTwoRowDisplayModel> _estimateUserColumnDisplayList =
            new ObservableRangeCollection<DefaultTwoRowDisplayModel>();

        public SelectionOptionDetailsDisplayModel(
            ProjectFinancialStructure projectFinancialStructure,
            UserType userType,
            string projectCurrency,
            SelectionItemBasicInfoListResponse selectionListBasicInfoResponse,
            EstimateSpecAndSelectionItem selectionItem,
            EstimateSelectionOption selectionOption
        )
        {
            // A declined option never reads the list response, so its visibility depends only on
            // the fixed values in SetDeclineUIElement.
            if (selectionOption.IsDeclinedOption)
            {
                SetDeclineUIElement(selectionItem, selectionOption, projectCurrency);
            }
            else
            {
                // Line items need both the list-level setting and at least one cost line. A list
                // that allows line items but has an option with no cost lines therefore still
                // hides them.
                ShowLineItems = selectionListBasicInfoResponse.ShowLineItems &&
                                selectionOption.CostLines.Any();

                // This replaces the initial list with a new empty one. It is replaced again only
                // when line items are shown, while the estimate user column list keeps its initial
                // empty collection when they are hidden.
                CostLineDisplayModelList = new ObservableRangeCollection
                    <SpecAndSelectionCostLineItemDisplayModel>();

                if (ShowLineItems)
                {
                    // The projection is lazy. The collection constructor below enumerates it once,
                    // so each cost line is converted exactly once, with the list's option line
                    // item price setting passed through.
                    var costLineList = selectionOption.CostLines.Select(x =>
                            x.GetCostLineDisplayModel(projectCurrency, false,
                                selectionListBasicInfoResponse.ShowOptionLineItemPrice))
                        ;
                    CostLineDisplayModelList =
                        new ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel>(
                            costLineList);

                    // Built only when line items are shown, so the two lists are either both
                    // filled or both left empty.
                    var estimateUserColumnList = selectionOption.EstimateUserColumnList.Select(x =>
                            x.GetBasicEstimateUserColumnDisplay(projectCurrency,
                                selectionListBasicInfoResponse.ShowOptionLineItemPrice))
                        ;
                    OptionEstimateUserColumnDisplayList =
                        new ObservableRangeCollection<DefaultTwoRowDisplayModel>(
                            estimateUserColumnList);
                }

                IsRevisedBudgetVisible = selectionListBasicInfoResponse.ShowRevisedBudget;
                IsClientPriceVisible = selectionListBasicInfoResponse.ShowClientPrice;
                IsDifferenceFromBudgetVisible =
                    selectionListBasicInfoResponse.ShowDifferenceFromBudget;
                IsOriginalBudgetVisible = selectionListBasicInfoResponse.ShowOriginalBudget;
                IsOptionPriceVisible = selectionListBasicInfoResponse.ShowOptionPrice;

                // Taken from the item rather than the option, kept as a raw decimal, and not
                // replaced when the price is TBD, unlike the formatted figures below.
                OriginalBudget = selectionItem.OriginalBudgetPrice;

                // When PriceTBD is set, the revised budget, client price and
                // difference-from-budget all show the literal text "TBD" instead of a currency
                // amount.
                FormattedRevisedBudget = 
                    selectionOption.PriceTBD
                        ? "TBD" : selectionOption.RevisedBudgetPrice.GetCurrencyString(projectCurrency);

                FormattedClientPrice =
                    selectionOption.PriceTBD 
                        ? "TBD" : selectionOption.ClientPrice.GetCurrencyString(projectCurrency);

                FormattedDifferenceFromBudget =
                    selectionOption.PriceTBD 
                        ? "TBD" : selectionOption.DifferenceFromBudget.GetCurrencyString(projectCurrency);

                // Unlike the three figures above, the total option price uses the translated
                // "PriceTBD" resource when the price is TBD.
                FormttedTotalOptionPrice =
                    selectionOption.PriceTBD 
                        ? TranslateExtension.GetValue("PriceTBD", false, false) : selectionOption.Price.GetCurrencyString(projectCurrency);

                ClientPriceLabelText = selectionListBasicInfoResponse.ClientPriceLabelText;

                // Formatted even when the allowance is hidden, so the text is ready if
                // ShouldShowAllowance is true.
                AllowanceAmount = selectionItem.Allowance.GetCurrencyString(projectCurrency);

                // All three conditions must hold. For example, a Builder on a Unit-structured
                // project with an allowance of 250 sees it, while an allowance of 0 or a different
                // user type hides it.
                ShouldShowAllowance =
                    userType == UserType.Builder &&
                    projectFinancialStructure == ProjectFinancialStructure.Unit &&
                    selectionItem.Allowance > 0;

                // The separator appears when at least one of the allowance or client price rows is
                // visible, and is hidden when both are off.
                ShouldShowClientPricesSeparator =
                    ShouldShowAllowance || IsClientPriceVisible;

                // Example: a free-form item the user may update gets an editable description and
                // no read-only description. A non-free-form item with an empty description gets
                // neither.
                var isFreeFormSelectionChoice =
                    selectionItem.SelectionItemType == SelectionItemType.FreeFormSelection &&
                    selectionItem.IsUserAllowedToUpdateSelectionChoice;

                IsOptionDescriptionEditable = isFreeFormSelectionChoice;
                IsDescriptionVisible =
                    !isFreeFormSelectionChoice && !string.IsNullOrEmpty(selectionOption.Description);

                SetSelectedStateOptions(selectionOption, selectionItem);
            }
        }

        public ObservableRangeCollection<SpecAndSelectionCostLineItemDisplayModel>
            CostLineDisplayModelList
        {
            get => _costLineDisplayModel;
            set
            {
                _costLineDisplayModel = value;
                OnPropertyChanged(nameof(CostLineDisplayModelList));
            }
        }

        public string FormttedTotalOptionPrice
        {
            get => _formttedTotalOptionPrice;
            set
            {
                _formttedTotalOptionPrice = value;
                OnPropertyChanged(nameof(FormttedTotalOptionPrice));
            }
        }

        public string AllowanceAmount
        {
            get => _allowanceAmount;
            set
            {
                _allowanceAmount = value;
                OnPropertyChanged(nameof(AllowanceAmount));
            }
        }

        public bool ShouldShowAllowance
        {
            get => _shouldShowAllowance;
            set
            {
                _shouldShowAllowance = value;
                OnPropertyChanged(nameof(ShouldShowAllowance));
            }
        }

        public bool ShouldShowClientPricesSeparator
        {
            get => _shouldShowClientPricesSepatarator;
            set
            {
                _shouldShowClientPricesSepatarator = value;
                OnPropertyChanged(nameof(ShouldShowClientPricesSeparator));
            }
        }

        public bool CanUserMakeSelection
        {
            get => _canUserMakeSelection;
            set 
            {
                _canUserMakeSelection = value;
                OnPropertyChanged(nameof(CanUserMakeSelection));
            }
        }

        /// <summary>
        /// Because the setter re-runs the disabled check, each edit to an editable description
        /// immediately updates the make-selection action's state.
        /// </summary>
        public string Description
        {
            get => _description;
            set {
                _description = value;
                OnPropertyChanged(nameof(Description));
                SetIsMakeSelectionActionDisabled();
        }
        }

        public string ChoiceSelectedStateIcon
        {
            get => _choiceSelectedStateIcon;
            set {
                _choiceSelectedStateIcon = value;
                OnPropertyChanged(nameof(ChoiceSelectedStateIcon));
            }
        }

        public bool CanUserClearChoice
        {
            get => _canUserClearChoice;
            set
            {
                _canUserClearChoice = value;
                OnPropertyChanged(nameof(CanUserClearChoice));
            }
        }

        public bool IsRevisedBudgetVisible
        {
            get => _isRevisedBudgetVisible;
            set {
                _isRevisedBudgetVisible = value;
                OnPropertyChanged(nameof(IsRevisedBudgetVisible));
            }
        }

        public bool IsClientPriceVisible
        {
            get => _isClientPriceVisible;
            set {
                _isClientPriceVisible = value;
                OnPropertyChanged(nameof(IsClientPriceVisible));
            }
        }

        public bool IsDifferenceFromBudgetVisible
        {
            get => _isDifferenceFromBudgetVisible;
            set {
                _isDifferenceFromBudgetVisible = value;
                OnPropertyChanged(nameof(IsDifferenceFromBudgetVisible));
            }
        }

        public bool IsOriginalBudgetVisible
        {
            get => _isOriginalBudgetVisible;
            set {
                _isOriginalBudgetVisible = value;
                OnPropertyChanged(nameof(IsOriginalBudgetVisible));
            }
        }

        public bool ShowLineItems
        {
            get => _showLineItems;
            set {
                _showLineItems = value;
                OnPropertyChanged(nameof(ShowLineItems));
            }
        }

        public string FormattedClientPrice
        {
            get => _formattedClientPrice;
            set {
                _formattedClientPrice = value;
                OnPropertyChanged(nameof(FormattedClientPrice));
            }
        }

        public decimal OriginalBudget
        {
            get => _originalBudgetPrice;
            set {
                _originalBudgetPrice = value;
                OnPropertyChanged(nameof(OriginalBudget));
            }
        }

        public string FormattedRevisedBudget
        {
            get => _formattedRevisedBudgetPrice;
            set {
                _formattedRevisedBudgetPrice = value;
                OnPropertyChanged(nameof(FormattedRevisedBudget));
            }
        }

        public string FormattedDifferenceFromBudget
        {
            get => _formattedDifferenceFromBudgetPrice;
            set {
                _formattedDifferenceFromBudgetPrice = value;
                OnPropertyChanged(nameof(FormattedDifferenceFromBudget));
            }
        }

        public bool IsOptionPriceVisible
        {
            get => _isOptionPriceVisible;
            set {
                _isOptionPriceVisible = value;
                OnPropertyChanged(nameof(IsOptionPriceVisible));
            }
        }

        public bool IsOptionDescriptionEditable
        {
            get => _isOptionDescriptionEditable;
            set {
                _isOptionDescriptionEditable = value;
                OnPropertyChanged(nameof(IsOptionDescriptionEditable));
            }
        }

        public bool IsDescriptionVisible
        {
            get => _isDescriptionVisible;
            set
            {
                _isDescriptionVisible = value;
                OnPropertyChanged(nameof(IsDescriptionVisible));
            }
        }

        public string ClientPriceLabelText
        {
            get => _clientPriceLabelText;
            set {
                _clientPriceLabelText = value;
                OnPropertyChanged(nameof(ClientPriceLabelText));
            }
        }

        public ObservableRangeCollection<DefaultTwoRowDisplayModel> OptionEstimateUserColumnDisplayList
        {
            get => _estimateUserColumnDisplayList;
            set {
                _estimateUserColumnDisplayList = value;
                OnPropertyChanged(nameof(OptionEstimateUserColumnDisplayList));
            }
        }

        public bool IsMakeSelectionActionDisabled
        {
            get => _isMakeSelectionActionDisabled;
            set
            {
                _isMakeSelectionActionDisabled = value;
                OnPropertyChanged(nameof(IsMakeSelectionActionDisabled));
            }
        }

        public bool CanUserUpdateAndClearSelection
        {
            get => _canUserUpdateAndClearSelection;
            set
            {
                _canUserUpdateAndClearSelection = value;
                OnPropertyChanged(nameof(CanUserUpdateAndClearSelection));
            }
        }

        /// <summary>
        /// Sets the description and selected icon for any user. It then sets the action flags only
        /// when the item allows the user to update the choice. Otherwise those flags keep their
        /// current values, which are all false on a freshly built model.
        /// </summary>
        public void SetSelectedStateOptions(EstimateSelectionOption selectionOption, 
            EstimateSpecAndSelectionItem selectionItem)
        {
            Description = selectionOption.Description;

            // The success badge is shown only for a selected option. An empty string leaves no
            // icon.
            ChoiceSelectedStateIcon = 
                selectionOption.IsSelected ? "resource://SyreRa.UI.Resources.badge-text-icon-success.svg" : string.Empty;

            if(!selectionItem.IsUserAllowedToUpdateSelectionChoice )
                return;

            // Example: a selected, non-declined free-form option gets update-and-clear, with make
            // and clear both false. A selected option of another type gets clear only. An
            // unselected option gets make only. The three flags never hold true at the same time.
            CanUserUpdateAndClearSelection = selectionItem.SelectionItemType == SelectionItemType.FreeFormSelection && 
                                           selectionOption.IsSelected && !selectionOption.IsDeclinedOption;

            CanUserMakeSelection = !CanUserUpdateAndClearSelection && !selectionOption.IsSelected;

            CanUserClearChoice = !CanUserUpdateAndClearSelection && selectionOption.IsSelected;

            // Declined options never count as free-form, so an empty description cannot disable
            // their make-selection action.
            _isFreeFormChoice = selectionItem.SelectionItemType == SelectionItemType.FreeFormSelection &&
                                !selectionOption.IsDeclinedOption;

            // Needed because the Description assignment above ran the disabled check before
            // _isFreeFormChoice was updated for this option.
            SetIsMakeSelectionActionDisabled();
        }

        private void SetDeclineUIElement(EstimateSpecAndSelectionItem selectionItem,
                                        EstimateSelectionOption selectionOption,
                                        string projectCurrency)
        {
            // A declined option always shows its price as zero in the project currency, whatever
            // price the option carries.
            var zeroValue = 0.0m;
            IsOptionPriceVisible = true;
            FormttedTotalOptionPrice = zeroValue.GetCurrencyString(projectCurrency);

            Description = selectionOption.Description;
            // Always shown and never editable for a declined option, even when the description is
            // empty or the item is free-form.
            IsDescriptionVisible = true;
            IsOptionDescriptionEditable = false;
            SetSelectedStateOptions(selectionOption, selectionItem);

            // Set after SetSelectedStateOptions. All four budget columns are hidden, and since
            // ShowLineItems is never set on this path, no cost lines are shown either.
            IsRevisedBudgetVisible = false;
            IsClientPriceVisible = false;
            IsDifferenceFromBudgetVisible = false;
            IsOriginalBudgetVisible = false;
        }

        private void SetIsMakeSelectionActionDisabled()
        {
            // Example: a free-form choice whose description is empty or only spaces disables the
            // action. Any other description, or any choice that is not free-form, leaves it
            // enabled.
            IsMakeSelectionActionDisabled = _isFreeFormChoice && string.IsNullOrWhiteSpace(Description);
        }
    }
}
