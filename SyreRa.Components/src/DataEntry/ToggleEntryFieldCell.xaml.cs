/*
 * A cell that pairs a text label with a toggle switch and runs a command when tapped. Bindable
 * properties carry the command, its parameter, the toggle state, the text and its style. The
 * constructor fills in defaults and replaces the grid's gesture recognizers with one tap handler.
 * Write-only properties pass values straight to named XAML elements instead of storing them.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ToggleEntryFieldCell
	{

		/// <summary>
		/// No default is given here; the constructor sets it to Center.
		/// </summary>
		public static readonly BindableProperty ChevronVerticalOptionsProperty =
			BindableProperty.Create("ChevronVerticalOptions", typeof(LayoutOptions), typeof(ToggleEntryFieldCell));

		/// <summary>
		/// Command property
		/// </summary>
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(ToggleEntryFieldCell),
					defaultValue: default(ICommand)
				);

		/// <summary>
		/// Command parameter property
		/// </summary>
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(ToggleEntryFieldCell),
					defaultValue: default(object)
				);

		/// <summary>
		/// Toggled on property
		/// </summary>
		public static readonly BindableProperty IsToggledProperty = BindableProperty.Create("IsToggled", typeof(bool), typeof(ToggleEntryFieldCell),
					defaultValue: false
				);

		/// <summary>
		/// Adds padding to the grid
		/// </summary>
		public static readonly BindableProperty MainGridPaddingProperty = BindableProperty.Create("MainGridPadding", typeof(double), typeof(ToggleEntryFieldCell),
					defaultValue: (double)0);

		/// <summary>
		/// Main text property
		/// </summary>
		public static readonly BindableProperty MainTextProperty = BindableProperty.Create("MainText", typeof(string), typeof(ToggleEntryFieldCell),
					defaultValue: default(string)
				);

		/// <summary>
		/// Main text style property
		/// </summary>
		public static readonly BindableProperty MainTextStyleProperty = BindableProperty.Create("MainTextStyle", typeof(Style), typeof(ToggleEntryFieldCell),
					defaultValue: default(Style)
				);

		public ToggleEntryFieldCell()
		{
			// This must run first, because CellGrid and MainTextLabel stay null until the XAML is
			// loaded.
			InitializeComponent();

			try
			{
				// The resource lookup fails if Application.Current is null or the key is absent,
				// and construction then fails through the catch below.
				SetValue(MainTextStyleProperty, Xamarin.Forms.Application.Current.Resources["DefaultRowTitleStyle"]);
				SetValue(ChevronVerticalOptionsProperty, LayoutOptions.Center);
				MainTextLabelWidth = 100;

				var tapped = new TapGestureRecognizer();
				tapped.Tapped += (sender, e) =>
				{
					// With no Command, "?? false" makes a tap do nothing. A command whose
					// CanExecute returns false is skipped the same way.
					if (Command?.CanExecute(CommandParameter) ?? false)
						Command?.Execute(CommandParameter);
				};

				// Clearing first leaves this handler as the grid's only recognizer, so recognizers
				// declared in XAML are dropped.
				CellGrid.GestureRecognizers.Clear();
				CellGrid.GestureRecognizers.Add(tapped);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				// After logging, the exception is rethrown with its stack kept, so the caller
				// still sees the failure.
				throw;
			}
		}

		#region Paddings

		public LayoutOptions ChevronVerticalOptions
		{
			get { return (LayoutOptions)GetValue(ChevronVerticalOptionsProperty); }
			set { SetValue(ChevronVerticalOptionsProperty, value); }
		}
		#endregion
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}
		#region IsToggled

		public bool IsToggled
		{
			get { return (bool)GetValue(IsToggledProperty); }
			set { SetValue(IsToggledProperty, value); }
		}
		#endregion
		#region MainGridPadding

		public double MainGridPadding
		{
			get { return (double)GetValue(MainGridPaddingProperty); }
			// SetValue already notifies when the value changes. This extra call notifies again,
			// even when the value is unchanged.
			set { SetValue(MainGridPaddingProperty, value); OnPropertyChanged("MainGridPadding"); }
		}
		#endregion
		#region MainText

		public string MainText
		{
			get { return (string)GetValue(MainTextProperty); }
			set { SetValue(MainTextProperty, value); }
		}
		#endregion
		/// <summary>
		/// This and the other write-only setters are plain CLR properties, so they can't be binding
		/// targets. Their values go straight onto the element and can't be read back.
		/// </summary>
		public string MainTextAutomationId
		{
			set { MainTextLabel.AutomationId = value; }
		}

		public string ToggleSwitchAutomationId
		{
			set { ToggleSwitch.AutomationId = value; }
		}

		public double MainTextLabelWidth
		{
			// The constructor sets this to 100 unless a later assignment overrides it.
			set { MainTextLabel.WidthRequest = value; }
		}

		public Xamarin.Forms.Style MainTextStyle
		{
			get { return (Xamarin.Forms.Style)GetValue(MainTextStyleProperty); }
			set { SetValue(MainTextStyleProperty, value); OnPropertyChanged("MainTextStyle"); }
		}

		public LineBreakMode MainTextLabelLineBreakMode
		{
			set { MainTextLabel.LineBreakMode = value; }
		}
	}
}
