/*
 * A tappable row that shows a prompt label and a value label, and runs a bound command when the
 * row is tapped. The text, style and command values are bindable properties. The margin and
 * line-break settings are write-only and are pushed straight onto the named XAML labels.
 */
using SyreRa.Core.Entities.Extensions;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectableItemFieldCell : ContentView {

        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(SelectableItemFieldCell), null, BindingMode.TwoWay);
        public static readonly BindableProperty DisplayValueLabelTextProperty = BindableProperty.Create(nameof(DisplayValueLabelText), typeof(string), typeof(SelectableItemFieldCell), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SelectableItemFieldCell), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SelectableItemFieldCell), null, BindingMode.TwoWay);
        /// <summary>
        /// The default style is looked up in Application.Current.Resources when this field is
        /// initialised, so a "FieldEntryStyle" resource must already be registered before the class
        /// is first used.
        /// </summary>
        public static readonly BindableProperty DisplayValueLabelStyleProperty = BindableProperty.Create(nameof(DisplayValueLabelStyle), typeof(Style), typeof(SelectableItemFieldCell), Application.Current.Resources["FieldEntryStyle"], BindingMode.TwoWay);

        public SelectableItemFieldCell() {
            InitializeComponent();

            TapGestureRecognizer tapgr = new TapGestureRecognizer();
            tapgr.Tapped += SelectableItemFieldTapped;
            // Clearing first leaves this recognizer as the grid's only one, so any recognizer
            // declared in XAML is dropped.
            SelectableItemGrid.GestureRecognizers.Clear();
            SelectableItemGrid.GestureRecognizers.Add(tapgr);
        }

        void SelectableItemFieldTapped(object sender, System.EventArgs e) {
            // An unbound command makes a tap do nothing, and a false CanExecute result skips the
            // call.
            if (Command.IsNull()) return;
            if (Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }

        public string PromptLabelText { get => GetValue(PromptLabelTextProperty) as string; set => SetValue(PromptLabelTextProperty, value); }
        /// <summary>
        /// This setter writes the value onto the label directly, so it can be set as a plain value
        /// but cannot be data-bound or read back.
        /// </summary>
        public Thickness PromptLabelMargin { set => PromptLabel.Margin = value; }
        public LineBreakMode PromptLabelLineBreakMode { set => PromptLabel.LineBreakMode = value; }
        public Thickness DisplayLabelMargin { set => DisplayValue.Margin = value; }
        public string DisplayValueLabelText { get => GetValue(DisplayValueLabelTextProperty) as string; set => SetValue(DisplayValueLabelTextProperty, value); }
        public Style DisplayValueLabelStyle { get => GetValue(DisplayValueLabelStyleProperty) as Style; set => SetValue(DisplayValueLabelStyleProperty, value); }
        public ICommand Command { get => GetValue(CommandProperty) as ICommand; set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    }
}
