/*
 * Shows a notes text view and a border line, and exposes the notes text and the border-line
 * visibility flag as bindable properties. On iOS it shifts the notes view five units left, both
 * when the view is created and whenever a notes margin is set, so callers can pass the same
 * margins on every platform.
 */
using SyreRa.Components.Labels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.DataEntry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaticNotesContentView : ContentView
    {
        /// <summary>
        /// Its default mode is TwoWay, so a binding that gives no mode also pushes changes to this
        /// property back to its source.
        /// </summary>
        public static readonly BindableProperty NotesTextProperty =
            BindableProperty.Create(nameof(NotesText),
                typeof(string),
                typeof(StaticNotesContentView),
                default(string),
                BindingMode.TwoWay);

        public static readonly BindableProperty IsBorderLineVisibleProperty =
            BindableProperty.Create(nameof(IsBorderLineVisible),
                typeof(bool),
                typeof(StaticNotesContentView),
                default(bool),
                BindingMode.OneWay);


        public StaticNotesContentView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // This starting margin is replaced whenever NotesTextMargin is set, and that
                // setter applies the same offset again.
                NotesTextView.Margin = new Thickness(-5, 0, 0, 0);
            }
        }

        public string NotesText
        {
            get => (string) GetValue(NotesTextProperty);
            set => SetValue(NotesTextProperty, value);
        }

        public bool IsBorderLineVisible
        {
            get => (bool) GetValue(IsBorderLineVisibleProperty);
            set => SetValue(IsBorderLineVisibleProperty, value);
        }

        public Thickness NotesTextMargin
        {
            set
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // For example, (10, 4, 10, 4) becomes (5, 4, 10, 4) on iOS.
                    NotesTextView.Margin = new Thickness(value.Left - 5, value.Top, value.Right, value.Bottom);
                }
                else
                    NotesTextView.Margin = value;
            }
        }

        public Thickness BorderLineMargin
        {
            // The margin is passed straight through with no platform offset, unlike
            // NotesTextMargin.
            set => BorderLine.Margin = value;
        }
    }
}
