/*
 * Shows one budget row of three text columns whose texts, two text colors, a separator flag and a
 * tap command are bindable properties, stored through GetValue and SetValue. The write-only
 * automation-id setters act directly on labels named in the XAML, so they work only after
 * InitializeComponent has run in the constructor. The constructor then attaches a single tap
 * handler to the grid, and that handler runs Command with CommandParameter when the command allows
 * it.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews.MainTabs.Projects.Financials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetItemDisplay : ContentView
    {
        #region Properties

        public static readonly BindableProperty FirstColumnPrimaryTextProperty =
            BindableProperty.Create(nameof(FirstColumnPrimaryText), typeof(string), typeof(BudgetItemDisplay));

        public static readonly BindableProperty SecondColumnPrimaryTextProperty = 
            BindableProperty.Create(nameof(SecondColumnPrimaryText), typeof(string), typeof(BudgetItemDisplay));

        public static readonly BindableProperty SecondColumnSecondaryTextProperty =
            BindableProperty.Create(nameof(SecondColumnSecondaryText), typeof(string), typeof(BudgetItemDisplay));

        public static readonly BindableProperty ThirdColumnPrimaryTextProperty =
            BindableProperty.Create(nameof(ThirdColumnPrimaryText), typeof(string), typeof(BudgetItemDisplay));

        public static readonly BindableProperty ThirdColumnSecondaryTextProperty =
            BindableProperty.Create(nameof(ThirdColumnSecondaryText), typeof(string), typeof(BudgetItemDisplay));

        /// <summary>
        /// The default color is looked up in Application.Current.Resources when the class's static
        /// fields are initialized. The application and its "DarkTextGrayColor" resource must
        /// therefore exist before the type is first used, or the static initializer throws.
        /// </summary>
        public static readonly BindableProperty FirstColumnPrimaryTextColorProperty =
            BindableProperty.Create(nameof(FirstColumnPrimaryTextColor), typeof(Color), typeof(BudgetItemDisplay), Application.Current.Resources["DarkTextGrayColor"]);

        public static readonly BindableProperty ThirdColumnSecondaryTextColorProperty =
            BindableProperty.Create(nameof(ThirdColumnSecondaryTextColor), typeof(Color), typeof(BudgetItemDisplay), Application.Current.Resources["DarkTextGrayColor"]);
        /// <summary>
        /// The separator defaults to visible, so a row hides it only when this property is set to
        /// false.
        /// </summary>
        public static readonly BindableProperty IsFirstColumnSeperatorVisibleProperty = BindableProperty.
            Create(nameof(IsFirstColumnSeperatorVisible), typeof(bool), typeof(BudgetItemDisplay), true);
        #endregion
        /// <summary>
        /// Text properties have no default value, so an unset column label shows null text.
        /// </summary>
        public string FirstColumnPrimaryText
        {
            get => (string)GetValue(FirstColumnPrimaryTextProperty);
            set => SetValue(FirstColumnPrimaryTextProperty, value);
        }

        public string SecondColumnPrimaryText
        {
            get => (string)GetValue(SecondColumnPrimaryTextProperty);
            set => SetValue(SecondColumnPrimaryTextProperty, value);
        }

        public string SecondColumnSecondaryText
        {
            get => (string)GetValue(SecondColumnSecondaryTextProperty);
            set => SetValue(SecondColumnSecondaryTextProperty, value);
        }

        public string ThirdColumnPrimaryText
        {
            get => (string)GetValue(ThirdColumnPrimaryTextProperty);
            set => SetValue(ThirdColumnPrimaryTextProperty, value);
        }
        public string ThirdColumnSecondaryText
        {
            get => (string)GetValue(ThirdColumnSecondaryTextProperty);
            set => SetValue(ThirdColumnSecondaryTextProperty, value);
        }
        public Color FirstColumnPrimaryTextColor
        {
            get => (Color)GetValue(FirstColumnPrimaryTextColorProperty);
            set => SetValue(FirstColumnPrimaryTextColorProperty, value);
        }

        public Color ThirdColumnSecondaryTextColor
        {
            get => (Color)GetValue(ThirdColumnSecondaryTextColorProperty);
            set => SetValue(ThirdColumnSecondaryTextColorProperty, value);
        }
        public bool IsFirstColumnSeperatorVisible
        {
            get => (bool)GetValue(IsFirstColumnSeperatorVisibleProperty);
            set => SetValue(IsFirstColumnSeperatorVisibleProperty, value);
        }
        /// <summary>
        /// Write-only and not bindable: the value is copied straight onto the named label's
        /// AutomationId and is not kept on this view. The setter needs InitializeComponent to have
        /// created the label first.
        /// </summary>
        public string FirstColumnPrimaryLabelAutomationId
        {
            set => FirstColumnPrimaryLabel.AutomationId = value;
        }
        public string SecondColumnPrimaryLabelAutomationId
        {
            set => SecondColumnPrimaryLabel.AutomationId = value;
        }
        public string SecondColumnsecondaryLabelAutomationId
        {
            set => SecondColumnSecondaryLabel.AutomationId = value;
        }

        public string ThirdColumnPrimaryLabelAutomationId
        {
            set => ThirdColumnPrimaryLabel.AutomationId = value;
        }
        public string ThirdColumnsecondaryLabelAutomationId
        {
            set => ThirdColumnSecondaryLabel.AutomationId = value;
        }


        /// <summary>
        /// The view only holds the command. It never disables itself, and CanExecute is checked
        /// only when a tap happens.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command),
                                    typeof(ICommand),
                                    typeof(BudgetItemDisplay));

        /// <summary>
        /// The parameter is passed unchanged to both CanExecute and Execute, so the command
        /// receives whatever object or null was bound here.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter),
                                    typeof(object),
                                    typeof(BudgetItemDisplay));
        public BudgetItemDisplay()
        {
            InitializeComponent();
            var takeActionTapGestureRecognizer = new TapGestureRecognizer();
            // If Command is null, the null-conditional call gives null and the ?? turns that into
            // false, so the tap is ignored. A command whose CanExecute returns false is likewise
            // skipped without any visible feedback.
            takeActionTapGestureRecognizer.Tapped += (sender, e) =>
            {
                if (Command?.CanExecute(CommandParameter) ?? false)
                {
                    Command?.Execute(CommandParameter);
                }
            };

            // Clearing first drops any recognizers already on the grid, for example ones declared
            // in XAML. Only this handler then remains, so one tap runs the command once.
            CellGrid.GestureRecognizers.Clear();
            CellGrid.GestureRecognizers.Add(takeActionTapGestureRecognizer);
        }
    }
}
