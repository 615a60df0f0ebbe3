using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.RowDisplays
{
    /// <summary>
    /// A flexible display for a picture and writing, with current support for up to 3 lines of text on the right. Set the PlaceholderText to a short letter to use as a placeholder for the image when the other image is null.
    /// </summary>
    public partial class DefaultTwoRowDisplay : ContentView
    {
        #region BindableProperties

        /// <summary>
        /// The decoration text label above the chevron. 
        /// </summary>
        public static readonly BindableProperty DecorationTextProperty = BindableProperty.Create(nameof(DecorationText), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay, null, OnDecorationTextChanged);

        /// <summary>
        /// The vertical layout options of the chevron. Set to Fill to have the chevron cover the cell. 
        /// </summary>
        public static readonly BindableProperty ChevronVerticalOptionsProperty = BindableProperty.Create(nameof(ChevronVerticalOptions), typeof(LayoutOptions), typeof(DefaultTwoRowDisplay), LayoutOptions.Center, BindingMode.OneWay);

        /// <summary>
        /// The parameter passed to Command when the row display is tapped.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(DefaultTwoRowDisplay), default(object), BindingMode.OneWay);

        /// <summary>
        /// The function called when a tap gesture is recognized on the row display.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(DefaultTwoRowDisplay), default(ICommand), BindingMode.OneWay);

        /// <summary>
        /// The style of the decoration text. 
        /// </summary>
        public static readonly BindableProperty DecorationTextStyleProperty = BindableProperty.Create(nameof(DecorationTextStyle), typeof(Style), typeof(DefaultTwoRowDisplay), (Style)Application.Current.Resources["DefaultSecondaryTextStyle"], BindingMode.OneWay);

        /// <summary>
        /// A string (pointing to an image asset) for the tiny icon on the left of the image. Set to 'null' to remove the image entirely for a more compact UI.
        /// </summary>
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// A byte array representing an image to display on the left. Set the source to 'null' to remove the border and generally make it look weird. The image starts 16px from the left: the height starts 8px from the very top and ends 8px from the very bottom. This means that a cell with only the first 2 lines of text filled out has a minimum height of 72px, but since the min row height is 84px a 72px row height is considered 'wrong' data and thus is never applied.
        /// </summary>
        public static readonly BindableProperty MainImageSourceWithBytesProperty = BindableProperty.Create(nameof(MainImageSourceWithBytes), typeof(byte[]), typeof(DefaultTwoRowDisplay), default(byte[]), BindingMode.OneWay);

        /// <summary>
        /// In primarily test scenarios, you may want to set this property to true to automatically have the control detect when its layout has changed based on what it contains.
        /// </summary>
        public static readonly BindableProperty IsLayoutAutomaticPropertyProperty = BindableProperty.Create(nameof(IsLayoutAutomaticProperty), typeof(bool), typeof(DefaultTwoRowDisplay), false, BindingMode.OneWay, propertyChanged: OnIsLayoutAutomaticChanged);

        /// <summary>
        /// The vertical layout options of the labels. StartAndExpand will get it close to its previous layout (which didn't really look good), Center may look cleaner. 
        /// </summary>
        public static readonly BindableProperty LabelVerticalOptionsProperty = BindableProperty.Create(nameof(LabelVerticalOptions), typeof(LayoutOptions), typeof(DefaultTwoRowDisplay), LayoutOptions.StartAndExpand, BindingMode.OneWay);

        /// <summary>
        /// A string (pointing to an image asset) for the large image on the left. Set to 'null' to remove the border and generally make it look weird. The image starts 16px from the left: the height starts 8px from the very top and ends 8px from the very bottom. This means that a cell with only the first 2 lines of text filled out has a minimum height of 72px, but since the min row height is 84px a 72px row height is considered 'wrong' data and thus is never applied.
        /// </summary>
        public static readonly BindableProperty MainImageSourceProperty = BindableProperty.Create(nameof(MainImageSource), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// A string (pointing to an image asset) for the small image overlapping on the bottom right of the large image on the left. Use this to specifically denote the room type or the material of the counter, for instance.
        /// </summary>
        public static readonly BindableProperty OverlayImageSourceProperty = BindableProperty.Create(nameof(OverlayImageSource), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// The background color for MainImage, in the case that MainImage doesn't load. (likely when MainImageSourceWithBytes isn't set)
        /// </summary>
        public static readonly BindableProperty PlaceholderBackgroundColorProperty = BindableProperty.Create(nameof(PlaceholderBackgroundColor), typeof(Color), typeof(DefaultTwoRowDisplay), (Color)Application.Current.Resources["Color26"], BindingMode.OneWay);

        /// <summary>
        /// Placeholder text for the image in the absence of an actual picture, useful primarily for testing.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// Primary text (small and regular) is for material/room type, Primary is bold and large (mostly used as 'Item'), Secondary is large gray text in the second row, and Tertiary is 14px normal gray text in the fourth row.
        /// </summary>
        public static readonly BindableProperty PrimaryTextProperty = BindableProperty.Create(nameof(PrimaryText), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// The Style for the text above SecondaryText
        /// </summary>
        public static readonly BindableProperty PrimaryTextStyleProperty = BindableProperty.Create(nameof(PrimaryTextStyle), typeof(Style), typeof(DefaultTwoRowDisplay), (Style)Application.Current.Resources["DefaultRowTitleBoldStyle"], BindingMode.OneWay);

        /// <summary>
        /// How many red items are left to decide in the group in this cell.
        /// </summary>
        public static readonly BindableProperty RedIndicatorCountProperty = BindableProperty.Create(nameof(RedIndicatorCount), typeof(int), typeof(DefaultTwoRowDisplay), 0, BindingMode.OneWay, propertyChanged: OnIndicatorCountChanged);

        /// <summary>
        /// A string (pointing to an image asset) for the small image on the center bottom of the control. Used primarily for 'non get a decision' things.
        /// </summary>
        public static readonly BindableProperty RightImageSourceProperty = BindableProperty.Create(nameof(RightImageSource), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// Secondary Text is the text in the first row, to the left of the Tertiary text. SecondaryText is the large gray text in the second row. 
        /// </summary>
        public static readonly BindableProperty SecondaryTextProperty = BindableProperty.Create(nameof(SecondaryText), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// The style of the secondary text. 
        /// </summary>
        public static readonly BindableProperty SecondaryTextStyleProperty = BindableProperty.Create(nameof(SecondaryTextStyle), typeof(Style), typeof(DefaultTwoRowDisplay), (Style)Application.Current.Resources["DefaultRowSubtitleTextStyle"], BindingMode.OneWay);

        /// <summary>
        /// If set to false, it hides the image grid on the left.
        /// </summary>
        public static readonly BindableProperty ShowImageGridProperty = BindableProperty.Create(nameof(ShowImageGrid), typeof(bool), typeof(DefaultTwoRowDisplay), true, BindingMode.OneWay);

        /// <summary>
        /// Tertiary Text is the text in the first row, to the right of the Secondary text. TertiaryText is the 14px gray text in the fourth row. 
        /// </summary>
        public static readonly BindableProperty TertiaryTextProperty = BindableProperty.Create(nameof(TertiaryText), typeof(string), typeof(DefaultTwoRowDisplay), default(string), BindingMode.OneWay);

        /// <summary>
        /// Sets a margin to the text area. 
        /// </summary>
        public static readonly BindableProperty TextLayoutMarginProperty = BindableProperty.Create(nameof(TextLayoutMargin), typeof(Thickness), typeof(DefaultTwoRowDisplay), new Thickness(0), BindingMode.OneWay);

        /// <summary>
        /// How many yellow items are left to decide in the group in this cell.
        /// </summary>
        public static readonly BindableProperty YellowIndicatorCountProperty = BindableProperty.Create(nameof(YellowIndicatorCount), typeof(int), typeof(DefaultTwoRowDisplay), 0, BindingMode.OneWay, propertyChanged: OnIndicatorCountChanged);

        #endregion BindableProperties

        /// <summary>
        /// The background color of the grid holding the image and new item fake image.
        /// </summary>
        public static readonly BindableProperty CellGridBackgroundColorProperty = BindableProperty.Create(nameof(CellGridBackgroundColor), typeof(Color), typeof(DefaultTwoRowDisplay), (Color)Application.Current.Resources["Color10"], BindingMode.OneWay);
    }
}
