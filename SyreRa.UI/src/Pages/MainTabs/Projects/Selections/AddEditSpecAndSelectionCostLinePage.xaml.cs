/*
 * Edits one spec-and-selection cost line: it fills the unit type and cost type pickers and, when
 * extended cost is shown, builds an editor block for each markup, margin and tax entry. While the
 * page is visible it listens for the "PickerItemsReady" message from its view model. On that
 * message it copies sources and selections from Model.CostLineDisplayModel into the pickers on the
 * main thread, then rebuilds the extra editors. Leaving the page removes the listener. The named
 * element fields stay null until the constructor's InitializeComponent call has run.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.Selections;
using SyreRa.Components;
using SyreRa.Components.DataEntry;
using SyreRa.Components.DataEntry.Converters;
using SyreRa.Components.DisplayModels;
using SyreRa.Components.Enums;
using SyreRa.Components.RowDisplays;
using SyreRa.Core.Entities.Enums.MainTabs.Projects.Financials;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.UI.Entities.Enums;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AddEditSpecAndSelectionCostLinePage : BaseAppPage<IAddEditSpecAndSelectionCostLinePageViewModel>
    {
        #region Named elements

        // The elements AddEditSpecAndSelectionCostLinePage.Layout.cs builds in InitializeComponent.
        private AddEditSpecAndSelectionCostLinePage AddEditSpecAndSelectionCostLineContentPage;
        /// <summary>
        /// Each amount row's currency binding receives this Label object itself, not its text, as
        /// the converter parameter.
        /// </summary>
        private Label currencySymbol;
        private PickerFieldCell unitTypePicker;
        private PickerFieldCell costTypePicker;
        /// <summary>
        /// Each rebuild replaces this container's children with one newly built stack.
        /// </summary>
        private StackLayout estimateUserColumnEditorStack;

        #endregion

        public AddEditSpecAndSelectionCostLinePage()
        {
            // Must run first, because OnAppearing and the rebuild use the named elements it
            // assigns.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The subscription is keyed on this page and the message name, and only messages sent
            // by AddEditSpecAndSelectionCostLinePageViewModel reach it. The handler ignores the
            // sender and reads the page's own Model, so it depends on the view model filling
            // CostLineDisplayModel before sending.
            MessagingCenter.Instance.Subscribe(this, "PickerItemsReady", (AddEditSpecAndSelectionCostLinePageViewModel s) =>
            {
                // The message can arrive on any thread, and picker properties and layout children
                // must be changed on the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The source is set before the selected item, so the picker already holds the
                    // list that the selection comes from.
                    unitTypePicker.PickerSource = Model.CostLineDisplayModel.AvailableUnitTypes;
                    unitTypePicker.SelectedItem = Model.CostLineDisplayModel.SelectedUnitType;

                    costTypePicker.PickerSource = Model.CostLineDisplayModel.AvailableCostTypes;
                    costTypePicker.SelectedItem = Model.CostLineDisplayModel.SelectedCostType;

                    // When extended cost is hidden, no rebuild runs and the editor stack keeps
                    // whatever it last held.
                    if (Model.CostLineDisplayModel.IsExtendedCostVisible)
                        await ConstructEstimateUserColumnsListAsync();
                });
            });

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // The generic sender type and the message name must match the Subscribe call, or the
            // handler stays registered after the page is hidden.
            MessagingCenter.Instance.Unsubscribe<AddEditSpecAndSelectionCostLinePageViewModel>(this, "PickerItemsReady");

            base.OnDisappearing();
        }


        /// <summary>
        /// Adds five rows per entry in MarkupMarginAndTaxDisplayList: a header, a type picker, a
        /// percentage entry, a fixed-amount entry and an amount display. Two entries therefore give
        /// ten rows, and an empty list gives an empty stack that still replaces the old content.
        /// The controls are built inside Task.Run on a layout that is not yet attached to the page.
        /// </summary>
        async Task ConstructEstimateUserColumnsListAsync()
        {
            StackLayout stackLayout = new StackLayout();

            await Task.Run(() =>
            {
                foreach (var estimateUserColumn in Model.CostLineDisplayModel.MarkupMarginAndTaxDisplayList)
                {
                    var estimateColumnHeader = new DefaultOneRowHeaderDisplay()
                    {
                        HeaderText = estimateUserColumn.ChargeName.ToUpperInvariant(), 
                    };

                    var estimateUserColumnTypePicker = new PickerFieldCell()
                    {
                        PromptLabelAutomationId = "calculationTypeDisplay",
                        PromptLabelText = "Type",
                        PickerAutomationId = "calculationTypeSelector",
                        Margin = new Thickness(-5,0,0,0),
                        PickerItemDisplayPropertyName = "Description",
                        PickerSource = estimateUserColumn.AvailableCalculationTypes
                    };
                    estimateUserColumnTypePicker.SetBinding(PickerFieldCell.SelectedItemProperty, new Binding("SelectedType") { Source = estimateUserColumn });
                    // SelectedItem is also assigned directly from the entry's current
                    // SelectedType, right after the binding is set.
                    estimateUserColumnTypePicker.SelectedItem = estimateUserColumn.SelectedType;

                    // The limit is 999999.999 for every calculation type except FlatFee, which is
                    // capped at 99. Input is rounded to 3 places and shown with up to three
                    // decimals, so 12.5 shows as "12.5". Negative values are not allowed.
                    var estimateUserColumnPercenentNumericEntry = new NumericEntryFieldCell()
                    {
                        PromptLabelText = "Value",
                        MaxValue = estimateUserColumn.MarkupMarginCalculationType != MarkupMarginType.FlatFee ? (decimal)999999.999 : 99,
                        RoundPlacesTo = 3,
                        DecimalFormat = "0.###",
                        Margin = new Thickness(-5,0,0,0),
                        IsDecimalNumber = true,
                        AllowsNegativeNumbers = false,
                        TextEntryAutomationId = "percentageValueEntry",
                        PromptLabelAutomationId = "percentageValueLabelDisplay"
                    };
                    estimateUserColumnPercenentNumericEntry.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("PercentageRate") { Source = estimateUserColumn });
                    // The inverting converter makes this entry visible when IsFixedAmountSelected
                    // is not true, while the fixed-amount entry below binds to the same flag
                    // uncinverted, so the two toggle against each other.
                    estimateUserColumnPercenentNumericEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFixedAmountSelected") { Source = estimateUserColumn, Converter = (NullableBoolToInvertBool)Application.Current.Resources["NullableBoolToInvertBool"] });

                    // Unlike the percentage entry, this one accepts negatives down to -9999999.99
                    // and rounds to 2 places.
                    var estimateUserColumnFixedAmountNumericEntry = new NumericEntryFieldCell()
                    {
                        PromptLabelText = "Value",
                        Keyboard = Keyboard.Text,
                        MaxValue = (decimal)9999999.99,
                        MinValue = (decimal)-9999999.99,
                        RoundPlacesTo = 2,
                        Margin = new Thickness(-5,0,0,0),
                        IsDecimalNumber = true,
                        AllowsNegativeNumbers = true,
                        TextEntryAutomationId = "fixedAmountValueEntry",
                        PromptLabelAutomationId = "fixedAmountValueLabelDisplay"
                    };
                    estimateUserColumnFixedAmountNumericEntry.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("FixedAmount") { Source = estimateUserColumn });
                    estimateUserColumnFixedAmountNumericEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFixedAmountSelected") { Source = estimateUserColumn });

                    var estimateUserColumnAmount = new DefaultOneRowDisplay()
                    {
                        AutomationId = "estimateUserColumnAmountDisplay",
                        PrimaryText = "Amount",
                        RowBalance = RowDisplayTextBalance.EvenlyBalanced,
                        DecorationTextStyle = (Style)Application.Current.Resources["FieldLabelStyle2"]

                    };
                    // The displayed amount tracks TotalEstimateUserColumnAmount through
                    // CurrencyConverter, so it updates whenever the entry raises a change for that
                    // property.
                    estimateUserColumnAmount.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, new Binding("TotalEstimateUserColumnAmount") { Source = estimateUserColumn, Converter = (CurrencyConverter)Application.Current.Resources["CurrencyConverter"], ConverterParameter = currencySymbol});

                    // The order of these adds sets the order in which the rows appear under each
                    // header.
                    stackLayout.Children.Add(estimateColumnHeader);
                    stackLayout.Children.Add(estimateUserColumnTypePicker);
                    stackLayout.Children.Add(estimateUserColumnPercenentNumericEntry);
                    stackLayout.Children.Add(estimateUserColumnFixedAmountNumericEntry);
                    stackLayout.Children.Add(estimateUserColumnAmount);
                }
            });

            // Clearing first keeps a repeated "PickerItemsReady" message from stacking duplicate
            // editor blocks. This runs after the await, back on the thread that called the method,
            // so the page's visual tree is changed there.
            estimateUserColumnEditorStack.Children.Clear();
            estimateUserColumnEditorStack.Children.Add(stackLayout);
        }

    }
}
