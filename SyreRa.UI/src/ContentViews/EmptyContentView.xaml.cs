using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// What a list shows when it has no items: an image, a header and a line of placeholder text.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyContentView : ContentView
    {
        public static readonly BindableProperty NoDataImageSourceProperty = BindableProperty.Create(
            nameof(NoDataImageSource), typeof(ImageSource), typeof(EmptyContentView));

        public static readonly BindableProperty HeaderLabelTextProperty = BindableProperty.Create(
            nameof(HeaderLabelText), typeof(string), typeof(EmptyContentView));

        public static readonly BindableProperty PlaceholderLabelTextProperty = BindableProperty.Create(
            nameof(PlaceholderLabelText), typeof(string), typeof(EmptyContentView));

        public EmptyContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the image shown above the texts.
        /// </summary>
        public ImageSource NoDataImageSource
        {
            get => (ImageSource)GetValue(NoDataImageSourceProperty);
            set => SetValue(NoDataImageSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        public string HeaderLabelText
        {
            get => (string)GetValue(HeaderLabelTextProperty);
            set => SetValue(HeaderLabelTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the placeholder text below the header.
        /// </summary>
        public string PlaceholderLabelText
        {
            get => (string)GetValue(PlaceholderLabelTextProperty);
            set => SetValue(PlaceholderLabelTextProperty, value);
        }
    }
}
