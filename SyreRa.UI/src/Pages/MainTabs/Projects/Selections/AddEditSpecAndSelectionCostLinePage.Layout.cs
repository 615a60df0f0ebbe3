/*
 * Builds the cost-line add/edit page in code: a scrolling stack of entry fields, pickers, computed
 * extended and total cost rows, notes and a delete button, bound through the page's Model to the
 * view model, with Translate and FindResource supplying text, styles, colours and converters.
 */
using SyreRa.Components.DataEntry;
using SyreRa.Components.Enums;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
	public partial class AddEditSpecAndSelectionCostLinePage : BaseAppPage<IAddEditSpecAndSelectionCostLinePageViewModel>
	{
		/// <summary>
		/// Builds the page in code. The page binds its BindingContext to its own Model, so bindings
		/// without a source resolve against the view model; currencySymbol is created first because
		/// the currency displays pass it as converter parameter.
		/// </summary>
		private void InitializeComponent()
		{
			AddEditSpecAndSelectionCostLineContentPage = this;
			if (StyleId == null) StyleId = "AddEditSpecAndSelectionCostLineContentPage";

			SetBinding(BindingContextProperty, new Binding("Model", source: this));
			SetBinding(TitleProperty, new Binding("PageTitle"));

			var saveItem = new ToolbarItem
			{
				AutomationId = "saveCostLineAction",
				Order = ToolbarItemOrder.Primary,
				Text = Translate("Done"),
				Priority = 1
			};
			saveItem.SetBinding(MenuItem.CommandProperty, new Binding("Model.SaveCostLine", source: this));
			ToolbarItems.Add(saveItem);

			var mainStack = new StackLayout();

			currencySymbol = new Label { IsVisible = false };
			if (currencySymbol.StyleId == null) currencySymbol.StyleId = "currencySymbol";
			currencySymbol.SetBinding(Label.TextProperty, new Binding("ProjectCurrencySymbol"));
			mainStack.Children.Add(currencySymbol);

			var descriptionCell = new TextFieldCell
			{
				AutomationId = "costLineDescriptionDisplay",
				PromptLabelText = Translate("Description"),
				Margin = new Thickness(-5, 0, 0, 0),
				TextEntryAutomationId = "costLineDescriptionEntry",
				HasInitialFocus = false
			};
			descriptionCell.SetBinding(TextFieldCell.TextEntryTextProperty, new Binding("Model.CostLineDisplayModel.Description", source: this));
			descriptionCell.SetValue(TextFieldCell.MaxLengthProperty, 400);
			mainStack.Children.Add(descriptionCell);

			var quantityCell = new NumericEntryFieldCell
			{
				AutomationId = "quantityDisplay",
				PromptLabelAutomationId = "quantityLabelDisplay",
				PromptLabelText = Translate("Quantity"),
				Margin = new Thickness(-5, 0, 0, 0),
				MaxValue = 9999999999999.999m,
				Keyboard = Keyboard.Text,
				MinValue = -9999999999999.999m,
				DecimalFormat = "0.###",
				AllowsNegativeNumbers = true,
				IsDecimalNumber = true,
				RoundPlacesTo = 3,
				TextEntryAutomationId = "quantityEntry"
			};
			quantityCell.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("Model.CostLineDisplayModel.Quantity", source: this));
			quantityCell.HasInitialFocus = false;
			mainStack.Children.Add(quantityCell);

			unitTypePicker = new PickerFieldCell
			{
				PromptLabelAutomationId = "costLineUnitTypeDisplay",
				PromptLabelText = Translate("Unit"),
				PickerAutomationId = "costLineUnitTypeSelector"
			};
			if (unitTypePicker.StyleId == null) unitTypePicker.StyleId = "unitTypePicker";
			unitTypePicker.SetValue(PickerFieldCell.PickerItemDisplayPropertyNameProperty, "Description");
			unitTypePicker.SetBinding(PickerFieldCell.SelectedItemProperty, new Binding("Model.CostLineDisplayModel.SelectedUnitType", source: this));
			unitTypePicker.Margin = new Thickness(-5, 0, 0, 0);
			mainStack.Children.Add(unitTypePicker);

			var unitCostCell = new NumericEntryFieldCell
			{
				AutomationId = "unitDisplay",
				PromptLabelAutomationId = "unitLabelDisplay",
				PromptLabelText = Translate("UnitCost"),
				Margin = new Thickness(-5, 0, 0, 0),
				MaxValue = 9999999999999.99m,
				Keyboard = Keyboard.Text,
				MinValue = -9999999999999.999m,
				DecimalFormat = "0.##",
				AllowsNegativeNumbers = true,
				IsDecimalNumber = true,
				RoundPlacesTo = 2,
				TextEntryAutomationId = "unitEntry"
			};
			unitCostCell.SetBinding(NumericEntryFieldCell.TextEntryTextProperty, new Binding("Model.CostLineDisplayModel.UnitCost", source: this));
			unitCostCell.HasInitialFocus = false;
			mainStack.Children.Add(unitCostCell);

			costTypePicker = new PickerFieldCell
			{
				PromptLabelAutomationId = "costLineCostTypeDisplay",
				PromptLabelText = Translate("CostType"),
				PickerAutomationId = "costLineCostTypeSelector"
			};
			if (costTypePicker.StyleId == null) costTypePicker.StyleId = "costTypePicker";
			costTypePicker.SetValue(PickerFieldCell.PickerItemDisplayPropertyNameProperty, "Description");
			costTypePicker.SetBinding(PickerFieldCell.SelectedItemProperty, new Binding("Model.CostLineDisplayModel.SelectedCostType", source: this));
			costTypePicker.Margin = new Thickness(-5, 0, 0, 0);
			mainStack.Children.Add(costTypePicker);

			var accountingCodeCell = new SelectableItemFieldCell
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				PromptLabelMargin = new Thickness(11, 0, 0, 0),
				AutomationId = "accoutingCodeDisplay",
				PromptLabelLineBreakMode = LineBreakMode.WordWrap
			};
			accountingCodeCell.SetBinding(SelectableItemFieldCell.CommandProperty, new Binding("NavigateToAccountingSettingsPage"));
			accountingCodeCell.DisplayValueLabelStyle = (Style)FindResource("FieldLabelStyle2");
			accountingCodeCell.PromptLabelText = Translate("Accounting_Code");
			accountingCodeCell.SetBinding(SelectableItemFieldCell.DisplayValueLabelTextProperty, new Binding("Model.CostLineDisplayModel.AccountingCodeDisplayModel.Description", source: this));
			accountingCodeCell.DisplayLabelMargin = Device.RuntimePlatform == Device.iOS ? new Thickness(-2) : new Thickness(0);
			mainStack.Children.Add(accountingCodeCell);

			var extendedCostStack = new StackLayout();
			extendedCostStack.SetBinding(IsVisibleProperty, new Binding("CostLineDisplayModel.IsExtendedCostVisible"));
			extendedCostStack.Children.Add(new BoxView
			{
				HeightRequest = 20,
				BackgroundColor = (Color)FindResource("PrimaryWhite")
			});
			var extendedCostDisplay = new DefaultOneRowDisplay
			{
				PrimaryText = Translate("ExtendedCost")
			};
			extendedCostDisplay.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, new Binding("CostLineDisplayModel.ExtendedCost",
				converter: (IValueConverter)FindResource("CurrencyConverter"), converterParameter: currencySymbol));
			extendedCostDisplay.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.Equal);
			extendedCostDisplay.DecorationTextStyle = (Style)FindResource("FieldLabelStyle2");
			extendedCostDisplay.AutomationId = "extendedCostDisplay";
			extendedCostStack.Children.Add(extendedCostDisplay);
			mainStack.Children.Add(extendedCostStack);

			estimateUserColumnEditorStack = new StackLayout { AutomationId = "estimateUserColumnListDisplay" };
			if (estimateUserColumnEditorStack.StyleId == null) estimateUserColumnEditorStack.StyleId = "estimateUserColumnEditorStack";
			estimateUserColumnEditorStack.SetBinding(IsVisibleProperty, new Binding("CostLineDisplayModel.IsExtendedCostVisible"));
			var loadingStack = new StackLayout
			{
				HeightRequest = 75,
				Padding = new Thickness(0, 12, 0, 12),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = (Color)FindResource("Color10")
			};
			loadingStack.Children.Add(new ActivityIndicator
			{
				IsRunning = true,
				Color = (Color)FindResource("Color03"),
				BackgroundColor = (Color)FindResource("Color10"),
				VerticalOptions = LayoutOptions.CenterAndExpand
			});
			estimateUserColumnEditorStack.Children.Add(loadingStack);
			mainStack.Children.Add(estimateUserColumnEditorStack);

			mainStack.Children.Add(new BoxView
			{
				HeightRequest = 20,
				BackgroundColor = (Color)FindResource("PrimaryWhite")
			});

			var totalAmountDisplay = new DefaultOneRowDisplay
			{
				PrimaryText = Translate("TotalPrice")
			};
			totalAmountDisplay.SetBinding(DefaultOneRowDisplay.DecorationTextProperty, new Binding("CostLineDisplayModel.TotalCostLineAmount",
				converter: (IValueConverter)FindResource("CurrencyConverter"), converterParameter: currencySymbol));
			totalAmountDisplay.SetValue(DefaultOneRowDisplay.RowBalanceProperty, RowDisplayTextBalance.Equal);
			totalAmountDisplay.ShowImageGrid = false;
			totalAmountDisplay.PrimaryTextStyle = (Style)FindResource("DefaultRowTitleBoldStyle");
			totalAmountDisplay.AutomationId = "totalAmountDisplay";
			mainStack.Children.Add(totalAmountDisplay);

			mainStack.Children.Add(new DefaultOneRowHeaderDisplay
			{
				HeaderText = Translate("Notes", true)
			});

			var notesCell = new NotesEditorFieldCell();
			notesCell.SetBinding(NotesEditorFieldCell.EditorTextProperty, new Binding("Model.CostLineDisplayModel.Notes", source: this));
			notesCell.AutomationId = "costLineNotes";
			notesCell.SetValue(NotesEditorFieldCell.MaxLengthProperty, 800);
			mainStack.Children.Add(notesCell);

			mainStack.Children.Add(new BoxView
			{
				HeightRequest = 20,
				BackgroundColor = (Color)FindResource("PrimaryWhite")
			});

			var deleteStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.End,
				Padding = new Thickness(0, 0, 0, 20),
				BackgroundColor = (Color)FindResource("Color07")
			};
			deleteStack.SetBinding(IsVisibleProperty, new Binding("IsDeleteCostLineButtonVisible"));
			var deleteButton = new Button
			{
				Style = (Style)FindResource("DefaultRedButtonStyle"),
				Text = Translate("DeleteCostLine"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 50,
				VerticalOptions = LayoutOptions.End
			};
			deleteButton.SetBinding(Button.CommandProperty, new Binding("DeleteCostLine"));
			deleteButton.BackgroundColor = (Color)FindResource("Color10");
			deleteButton.AutomationId = "deleteCostLineItemAction";
			deleteStack.Children.Add(deleteButton);
			mainStack.Children.Add(deleteStack);

			var scrollView = new ScrollView { Content = mainStack };
			var templatedContentView = new TemplatedContentView();
			templatedContentView.SetValue(ContentView.ContentProperty, scrollView);
			Content = templatedContentView;
		}

		/// <summary>
		/// Gets display text by calling TranslateExtension.ProvideValue directly with no service
		/// provider; allCaps is passed only for the Notes header.
		/// </summary>
		private static string Translate(string key, bool allCaps = false)
		{
			var extension = new TranslateExtension { Key = key, AllCaps = allCaps };
			return (string)((IMarkupExtension)extension).ProvideValue(null);
		}

		private object FindResource(string key)
		{
			// Page resources win over application resources; a key missing from both throws from
			// the application dictionary.
			if (Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
