using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using SyreRa.Components.DataEntry;
using SyreRa.Components.Enums;
using SyreRa.Components.Labels;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;


namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    public partial class COAddEditExtraChargePage : BaseAppPage<ICOAddEditExtraChargePageViewModel>
    {
        
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var currencyLabel = new Label();
            var taxPicker = new PickerFieldCell();
            var chargePicker = new PickerFieldCell();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("COAddEditExtraChargeContentPage", this);
            if (StyleId == null) {
                StyleId = "COAddEditExtraChargeContentPage";
            }
            nameScope.RegisterName("CurrencyLabel", currencyLabel);
            if (currencyLabel.StyleId == null) {
                currencyLabel.StyleId = "CurrencyLabel";
            }
            nameScope.RegisterName("taxCalculationsPicker", taxPicker);
            if (taxPicker.StyleId == null) {
                taxPicker.StyleId = "taxCalculationsPicker";
            }
            nameScope.RegisterName("chargeTypePicker", chargePicker);
            if (chargePicker.StyleId == null) {
                chargePicker.StyleId = "chargeTypePicker";
            }
            this.COAddEditExtraChargeContentPage = this;
            this.CurrencyLabel = currencyLabel;
            this.taxCalculationsPicker = taxPicker;
            this.chargeTypePicker = chargePicker;

            SetBinding(BindableObject.BindingContextProperty, new Binding("Model", source: this));
            SetBinding(Page.TitleProperty, new Binding("PageTitle"));

            var doneItem = new ToolbarItem();
            doneItem.AutomationId = "doneExtraChargeAction";
            doneItem.Order = ToolbarItemOrder.Primary;
            doneItem.Text = Translate("Done");
            doneItem.SetBinding(MenuItem.CommandProperty, new Binding("Model.PopOutToAddEditChangeOrder", source: this));
            doneItem.Priority = 1;
            ToolbarItems.Add(doneItem);

            var mainLayout = new StackLayout();
            mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            currencyLabel.SetBinding(Label.TextProperty, new Binding("Model.UserCurrencySymbol", source: this));
            currencyLabel.IsVisible = false;
            mainLayout.Children.Add(currencyLabel);

            var descriptionCell = new TextFieldCell();
            descriptionCell.AutomationId = "extraChargeEditorDisplay";
            descriptionCell.PromptLabelAutomationId = "extraChargeLabelDisplay";
            descriptionCell.PromptLabelText = Translate("Description");
            descriptionCell.Keyboard = Keyboard.Text;
            descriptionCell.Margin = new Thickness(-5, 0, 0, 0);
            descriptionCell.TextEntryAutomationId = "extraChargeDescriptionEntry";
            descriptionCell.SetBinding(TextFieldCell.TextEntryTextProperty, new Binding("Model.Description", source: this));
            descriptionCell.HasInitialFocus = false;
            descriptionCell.SetValue(TextFieldCell.MaxLengthProperty, 500);
            mainLayout.Children.Add(descriptionCell);

            var clientPriceCell = new NumericEntryFieldCell();
            clientPriceCell.AutomationId = "clientPriceDisplay";
            clientPriceCell.PromptLabelAutomationId = "clientPricePromptLabelDisplay";
            clientPriceCell.SetBinding(NumericEntryFieldCell.PromptLabelTextProperty, new Binding("Model.ClientPriceText", source: this));
            clientPriceCell.Margin = new Thickness(-4, 0, 0, 0);
            clientPriceCell.MaxValue = 9999999.99m;
            clientPriceCell.MinValue = -9999999.99m;
            clientPriceCell.AllowsNegativeNumbers = true;
            clientPriceCell.IsDecimalNumber = true;
            clientPriceCell.IsEnabled = true;
            clientPriceCell.RoundPlacesTo = 2;
            clientPriceCell.Keyboard = Keyboard.Text;
            clientPriceCell.TextEntryAutomationId = "clientPriceTextDisplay";
            clientPriceCell.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsClientPriceRowVisible", source: this));
            clientPriceCell.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("Model.ClientPrice", source: this));
            clientPriceCell.HasInitialFocus = false;
            mainLayout.Children.Add(clientPriceCell);

            var taxLayout = new StackLayout();
            taxLayout.AutomationId = "taxTypeLayout";
            taxLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsTaxCalculationsVisible", source: this));

            var subtotalHeader = new DefaultOneRowHeaderDisplay();
            subtotalHeader.HeaderText = Translate("Subtotal", true);
            taxLayout.Children.Add(subtotalHeader);

            taxPicker.PromptLabelAutomationId = "taxTypeDisplay";
            taxPicker.PromptLabelText = Translate("Type");
            taxPicker.PickerAutomationId = "taxTypeSelector";
            taxPicker.Margin = new Thickness(-5, 0, 0, 0);
            taxPicker.SetBinding(PickerFieldCell.SelectedItemProperty, new Binding("Model.SelectedTaxCalculation", source: this));
            taxPicker.SetValue(PickerFieldCell.PickerItemDisplayPropertyNameProperty, "Description");
            taxPicker.SetValue(PickerFieldCell.GridColumnSpacingProperty, 0d);
            taxLayout.Children.Add(taxPicker);

            var amountCell = new NumericEntryFieldCell();
            amountCell.AutomationId = "amountLabelDisplay";
            amountCell.PromptLabelAutomationId = "amountPromptLabelDisplay";
            amountCell.PromptLabelText = Translate("BudgetActualAmount");
            amountCell.Margin = new Thickness(-4, 0, 0, 0);
            amountCell.MaxValue = 9999999.99m;
            amountCell.MinValue = -9999999.99m;
            amountCell.AllowsNegativeNumbers = true;
            amountCell.IsDecimalNumber = true;
            amountCell.IsEnabled = true;
            amountCell.RoundPlacesTo = 3;
            amountCell.DecimalFormat = "0.###";
            amountCell.Keyboard = Keyboard.Text;
            amountCell.TextEntryAutomationId = "amountTextDisplay";
            amountCell.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsAmountCalculationSelected", source: this));
            amountCell.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("Model.TaxAmount", source: this));
            amountCell.HasInitialFocus = false;
            taxLayout.Children.Add(amountCell);

            var rateCell = new NumericEntryFieldCell();
            rateCell.AutomationId = "rateLabelDisplay";
            rateCell.PromptLabelAutomationId = "ratePromptLabelDisplay";
            rateCell.PromptLabelText = Translate("BudgetActualAmount");
            rateCell.TextEntryAutomationId = "rateText";
            rateCell.AllowsNegativeNumbers = true;
            rateCell.Margin = new Thickness(-4, 0, 0, 0);
            rateCell.IsDecimalNumber = true;
            rateCell.RoundPlacesTo = 3;
            rateCell.DecimalFormat = "0.###";
            rateCell.Keyboard = Keyboard.Text;
            rateCell.IsEnabled = true;
            rateCell.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsAmountCalculationSelected",
                converter: (IValueConverter)FindResource("BoolToInvertBool"), source: this));
            rateCell.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("Model.TaxRate", source: this));
            rateCell.HasInitialFocus = true;
            rateCell.MinValue = -99.999m;
            rateCell.MaxValue = 100.00m;
            taxLayout.Children.Add(rateCell);
            mainLayout.Children.Add(taxLayout);

            var budgetLayout = new StackLayout();
            budgetLayout.AutomationId = "extraChargeLayout";
            budgetLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsBudgetTrackingOn", source: this));

            var budgetHeader = new DefaultOneRowHeaderDisplay();
            budgetHeader.HeaderText = Translate("ExtraChargeBudgets", true);
            budgetLayout.Children.Add(budgetHeader);

            chargePicker.PromptLabelAutomationId = "chargeTypeDisplay";
            chargePicker.PromptLabelText = Translate("ChargeTypeLabelText");
            chargePicker.PickerAutomationId = "chargeTypeSelector";
            chargePicker.Margin = new Thickness(-5, 0, 0, 0);
            chargePicker.SetBinding(PickerFieldCell.SelectedItemProperty, new Binding("Model.SelectedChargeType", source: this));
            chargePicker.SetValue(PickerFieldCell.PickerItemDisplayPropertyNameProperty, "Description");
            chargePicker.SetValue(PickerFieldCell.GridColumnSpacingProperty, 0d);
            budgetLayout.Children.Add(chargePicker);

            var accountingCodeCell = new LabelFieldCell();
            accountingCodeCell.PromptLabelText = Translate("Accounting_Code");
            accountingCodeCell.TextEntryAutomationId = "accountingCodeTextDisplay";
            accountingCodeCell.AutomationId = "accountingCodeDisplay";
            accountingCodeCell.Margin = new Thickness(-4, 0, 0, 0);
            accountingCodeCell.PromptLabelVerticalTextAlignment = TextAlignment.Start;
            accountingCodeCell.PromptLabelLineBreakMode = LineBreakMode.WordWrap;
            accountingCodeCell.TextEntryLabelLineBreakMode = LineBreakMode.WordWrap;
            accountingCodeCell.PromptLabelAutomationId = "accountingCodePromptLabelDisplay";
            accountingCodeCell.SetBinding(VisualElement.IsEnabledProperty, new Binding("Model.IsAccountingCodeRowEnabled", source: this));
            accountingCodeCell.SetBinding(LabelFieldCell.TextEntryTextProperty, new Binding("Model.AccountingCode.Description", source: this));
            accountingCodeCell.SetBinding(LabelFieldCell.CustomTapCommandProperty, new Binding("Model.NavigateToAccountingCodeSettingsPage", source: this));
            budgetLayout.Children.Add(accountingCodeCell);

            var revisedBudgetCell = new NumericEntryFieldCell();
            revisedBudgetCell.AutomationId = "revisedBudgetPriceDisplay";
            revisedBudgetCell.PromptLabelAutomationId = "revisedBudgetPromptLabelDisplay";
            revisedBudgetCell.PromptLabelText = Translate("RevisedBudget");
            revisedBudgetCell.Margin = new Thickness(-4, 0, 0, 0);
            revisedBudgetCell.MaxValue = 9999999.99m;
            revisedBudgetCell.MinValue = -9999999.99m;
            revisedBudgetCell.AllowsNegativeNumbers = true;
            revisedBudgetCell.IsDecimalNumber = true;
            revisedBudgetCell.SetBinding(VisualElement.IsVisibleProperty, new Binding("Model.IsRevisedBudgetRowVisible", source: this));
            revisedBudgetCell.SetBinding(VisualElement.IsEnabledProperty, new Binding("Model.IsRevisedBudgetRowEnabled", source: this));
            revisedBudgetCell.RoundPlacesTo = 2;
            revisedBudgetCell.Keyboard = Keyboard.Text;
            revisedBudgetCell.TextEntryAutomationId = "revisedBudgetTextDisplay";
            revisedBudgetCell.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("Model.RevisedBudget", source: this));
            revisedBudgetCell.HasInitialFocus = false;
            budgetLayout.Children.Add(revisedBudgetCell);
            mainLayout.Children.Add(budgetLayout);

            var spacer = new BoxView();
            spacer.HeightRequest = 40d;
            spacer.BackgroundColor = (Color)FindResource("PrimaryWhite");
            mainLayout.Children.Add(spacer);

            var totalRow = new DefaultOneRowDisplay();
            totalRow.PrimaryText = Translate("Total");
            totalRow.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, new Binding("Model.ExtraChargeTotal",
                converter: (IValueConverter)FindResource("CurrencyConverter"), converterParameter: currencyLabel, source: this));
            totalRow.PrimaryTextStyle = (Style)FindResource("DefaultRowTitleBoldStyle");
            totalRow.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.PrimaryWeighting);
            totalRow.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0, 15, 0, 15));
            totalRow.PrimaryTextLabelMargin = new Thickness(3, 0, 0, 0);
            totalRow.AutomationId = "extraChargeTotalLabelDisplay";
            mainLayout.Children.Add(totalRow);

            var scrollView = new ScrollView();
            scrollView.Content = mainLayout;

            var templatedView = new TemplatedContentView();
            templatedView.SetValue(ContentView.ContentProperty, scrollView);

            SetValue(ContentPage.ContentProperty, templatedView);
        }

        private static string Translate(string key, bool allCaps = false)
        {
            var extension = new TranslateExtension { Key = key, AllCaps = allCaps };
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
