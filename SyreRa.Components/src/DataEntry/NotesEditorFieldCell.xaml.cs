using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    /// <summary>
    /// Data-entry row for free notes: an editor that grows with its text. While
    /// <see cref="IsEditorDisabled"/> is true the notes are shown read-only.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesEditorFieldCell : ContentView
    {
        /// <summary>
        /// Two-way, so text typed into the editor flows back to the caller's binding.
        /// </summary>
        public static readonly BindableProperty EditorTextProperty = BindableProperty.Create(nameof(EditorText), typeof(string), typeof(NotesEditorFieldCell), default(string), BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(NotesEditorFieldCell), default(string), BindingMode.OneWay);

        /// <summary>
        /// Most characters the editor takes; the default sets no limit.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(NotesEditorFieldCell), int.MaxValue, BindingMode.OneWay);

        /// <summary>
        /// Defaults to false; true makes the editor read-only.
        /// </summary>
        public static readonly BindableProperty IsEditorDisabledProperty = BindableProperty.Create(nameof(IsEditorDisabled), typeof(bool), typeof(NotesEditorFieldCell), false, BindingMode.OneWay, propertyChanged: OnIsEditorDisabledChanged);

        private bool _hasInitialFocus;

        public NotesEditorFieldCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting true puts the focus in the notes editor; setting false leaves focus where it is.
        /// </summary>
        public bool HasInitialFocus
        {
            get => _hasInitialFocus;
            set
            {
                _hasInitialFocus = value;
                if (value) NotesEditor.Focus();
            }
        }

        public string EditorText
        {
            get => (string)GetValue(EditorTextProperty);
            set => SetValue(EditorTextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public bool IsEditorDisabled
        {
            get => (bool)GetValue(IsEditorDisabledProperty);
            set => SetValue(IsEditorDisabledProperty, value);
        }

        private static void OnIsEditorDisabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (NotesEditorFieldCell)bindable;
            cell.NotesEditor.IsReadOnly = (bool)newValue;
        }
    }
}
