using System.Collections;
using System.Linq;
using SyreRa.Components.DisplayModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// Data-entry row: a prompt on the left and a picker on the right that chooses one item of
    /// <see cref="PickerSource"/>; the chosen item flows back through <see cref="SelectedItem"/>.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerFieldCell : ContentView
    {
        public static readonly BindableProperty PromptLabelTextProperty = BindableProperty.Create(nameof(PromptLabelText), typeof(string), typeof(PickerFieldCell), default(string), BindingMode.OneWay);

        /// <summary>
        /// The items the picker offers.
        /// </summary>
        public static readonly BindableProperty PickerSourceProperty = BindableProperty.Create(nameof(PickerSource), typeof(IList), typeof(PickerFieldCell), default(IList), BindingMode.OneWay, propertyChanged: OnSelectionChanged);

        /// <summary>
        /// Two-way, so the item the user picks flows back to the caller's binding.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PickerFieldCell), default(object), BindingMode.TwoWay, propertyChanged: OnSelectionChanged);

        /// <summary>
        /// Name of the item property the picker shows; without one it shows each item's ToString.
        /// </summary>
        public static readonly BindableProperty PickerItemDisplayPropertyNameProperty = BindableProperty.Create(nameof(PickerItemDisplayPropertyName), typeof(string), typeof(PickerFieldCell), default(string), BindingMode.OneWay, propertyChanged: OnPickerItemDisplayPropertyNameChanged);

        /// <summary>
        /// Space between the prompt and the picker columns.
        /// </summary>
        public static readonly BindableProperty GridColumnSpacingProperty = BindableProperty.Create(nameof(GridColumnSpacing), typeof(double), typeof(PickerFieldCell), 6d, BindingMode.OneWay);

        public PickerFieldCell()
        {
            // Must run first: it creates the picker that the tap handler below focuses.
            InitializeComponent();

            // A tap anywhere on the row opens the picker.
            var tapListener = new TapGestureRecognizer();
            tapListener.Tapped += (o, e) => FieldPicker.Focus();
            GestureRecognizers.Add(tapListener);

            // Only the user's pick is handed back: the picker clearing its index when its items
            // change leaves the selected item as it is.
            FieldPicker.SelectedIndexChanged += (o, e) =>
            {
                if (!_showingSelection && FieldPicker.SelectedIndex >= 0)
                    SelectedItem = FieldPicker.SelectedItem;
            };
        }

        private bool _showingSelection;

        public string PromptLabelText
        {
            get => (string)GetValue(PromptLabelTextProperty);
            set => SetValue(PromptLabelTextProperty, value);
        }

        public IList PickerSource
        {
            get => (IList)GetValue(PickerSourceProperty);
            set => SetValue(PickerSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string PickerItemDisplayPropertyName
        {
            get => (string)GetValue(PickerItemDisplayPropertyNameProperty);
            set => SetValue(PickerItemDisplayPropertyNameProperty, value);
        }

        public double GridColumnSpacing
        {
            get => (double)GetValue(GridColumnSpacingProperty);
            set => SetValue(GridColumnSpacingProperty, value);
        }

        /// <summary>
        /// Write-only setters pass the value on to the inner controls, which are not exposed
        /// outside this view.
        /// </summary>
        public string PromptLabelAutomationId { set => PromptLabel.AutomationId = value; }

        public string PickerAutomationId { set => FieldPicker.AutomationId = value; }

        /// <summary>
        /// Title of the picker's selection dialog.
        /// </summary>
        public string PickerTitle { set => FieldPicker.Title = value; }

        /// <summary>
        /// The picker shows the item of its list that stands for the selected item (the same one, or
        /// one of its TypeId), and nothing otherwise (an item kept apart from the list, such as a
        /// "none" entry, stays selected).
        /// </summary>
        private static void OnSelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (PickerFieldCell)bindable;
            cell._showingSelection = true;
            cell.FieldPicker.ItemsSource = cell.PickerSource;
            var selected = cell.SelectedItem as SelectableItemDisplayModel;
            cell.FieldPicker.SelectedIndex = cell.PickerSource?.IndexOf(cell.PickerSource.OfType<SelectableItemDisplayModel>().FirstOrDefault(i => i.TypeId == selected?.TypeId) ?? cell.SelectedItem) ?? -1;
            cell._showingSelection = false;
        }

        private static void OnPickerItemDisplayPropertyNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (PickerFieldCell)bindable;
            var propertyName = (string)newValue;

            cell.FieldPicker.ItemDisplayBinding = string.IsNullOrEmpty(propertyName) ? null : new Binding(propertyName);
            // A new display binding reloads the picker's items, which clears its index.
            OnSelectionChanged(bindable, null, null);
        }
    }
}
