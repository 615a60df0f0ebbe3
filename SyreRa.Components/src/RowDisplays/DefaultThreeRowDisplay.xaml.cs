/*
 * Shows a tappable row with three lines of text, optional primary and layered images and a chevron
 * with its own text, all set through one-way bindable properties. The constructor loads the
 * compiled layout, turns the chevron on and centres it, and puts a single tap recogniser on
 * CellGrid that runs Command with CommandParameter, but only when CanExecute allows it. Most
 * properties just wrap GetValue and SetValue. The second line's colour and font are instead copied
 * straight onto SecondLabel by change callbacks, and the line-break modes and chevron margin are
 * write-only setters that reach the child controls directly. The default styles are read from
 * Application.Current.Resources when the type's static fields are first initialised, so an
 * application with those resource keys must already exist by then.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.RowDisplays
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultThreeRowDisplay : ContentView
    {
        /// <summary>
        /// Every property here is registered with BindingMode.OneWay as its default, so values flow
        /// from a binding source into the view and never back out of it.
        /// </summary>
        public static readonly BindableProperty ChevronTextProperty = BindableProperty.Create("ChevronText", typeof(string), typeof(DefaultThreeRowDisplay), default(string), BindingMode.OneWay);
        /// <summary>
        /// This default style is looked up only once, when the static field is initialised, and
        /// every instance then shares that same Style object; if the style in the resource
        /// dictionary is replaced later, rows that use the default do not see the change.
        /// </summary>
        public static readonly BindableProperty ChevronTextStyleProperty = BindableProperty.Create("ChevronTextStyle", typeof(Style), typeof(DefaultThreeRowDisplay), (Style)Application.Current.Resources["DefaultRowTitleStyle"], BindingMode.OneWay);
        public static readonly BindableProperty ChevronVerticalOptionsProperty = BindableProperty.Create("ChevronVerticalOptions", typeof(LayoutOptions), typeof(DefaultThreeRowDisplay), default(LayoutOptions), BindingMode.OneWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(DefaultThreeRowDisplay), null, BindingMode.OneWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(DefaultThreeRowDisplay), default(ICommand), BindingMode.OneWay);
        public static readonly BindableProperty FirstLabelTextProperty = BindableProperty.Create("FirstLabelText", typeof(string), typeof(DefaultThreeRowDisplay), default(string), BindingMode.OneWay);
        public static readonly BindableProperty SecondLabelTextProperty = BindableProperty.Create("SecondLabelText", typeof(string), typeof(DefaultThreeRowDisplay), default(string), BindingMode.OneWay);
        /// <summary>
        /// The registered default is false, but the constructor sets it to true, so a new row shows
        /// its chevron unless told otherwise.
        /// </summary>
        public static readonly BindableProperty ShowChevronProperty = BindableProperty.Create("ShowChevron", typeof(bool), typeof(DefaultThreeRowDisplay), false, BindingMode.OneWay);
        public static readonly BindableProperty ShowPrimaryImageProperty = BindableProperty.Create("ShowPrimaryImage", typeof(bool), typeof(DefaultThreeRowDisplay), false, BindingMode.OneWay);
        public static readonly BindableProperty ShowLayeredImageProperty = BindableProperty.Create("ShowLayeredImage", typeof(bool), typeof(DefaultThreeRowDisplay), false, BindingMode.OneWay);
        public static readonly BindableProperty ThirdLabelTextProperty = BindableProperty.Create("ThirdLabelText", typeof(string), typeof(DefaultThreeRowDisplay), default(string), BindingMode.OneWay);
        public static readonly BindableProperty FirstLabelTextStyleProperty = BindableProperty.Create("FirstLabelTextStyle", typeof(Style), typeof(DefaultThreeRowDisplay), (Style)Application.Current.Resources["DefaultRowTitleBoldStyle"], BindingMode.OneWay);
        public static readonly BindableProperty SecondLabelTextStyleProperty = BindableProperty.Create("SecondLabelTextStyle", typeof(Style), typeof(DefaultThreeRowDisplay), (Style)Application.Current.Resources["DefaultRowDetailTextStyle"], BindingMode.OneWay);
        public static readonly BindableProperty ThirdLabelTextStyleProperty = BindableProperty.Create("ThirdLabelTextStyle", typeof(Style), typeof(DefaultThreeRowDisplay), (Style)Application.Current.Resources["DefaultRowSubtitleTextStyle"], BindingMode.OneWay);
        public static readonly BindableProperty PrimaryImageSourceProperty = BindableProperty.Create("PrimaryImageSource", typeof(string), typeof(DefaultThreeRowDisplay), default(string), BindingMode.OneWay);
        public static readonly BindableProperty LayeredImageSourceProperty = BindableProperty.Create("LayeredImageSource", typeof(string), typeof(DefaultThreeRowDisplay), default(string), BindingMode.OneWay);
        /// <summary>
        /// Width and height both default to 32 and are independent, so changing one does not scale
        /// the other.
        /// </summary>
        public static readonly BindableProperty PrimaryImageWidthProperty = BindableProperty.Create("PrimaryImageWidth", typeof(double), typeof(DefaultThreeRowDisplay), 32d, BindingMode.OneWay);
        public static readonly BindableProperty PrimaryImageHeightProperty = BindableProperty.Create("PrimaryImageHeight", typeof(double), typeof(DefaultThreeRowDisplay), 32d, BindingMode.OneWay);
        /// <summary>
        /// HasPrimaryImage and ShowPrimaryImage are separate values, and nothing in this class sets
        /// one from the other.
        /// </summary>
        public static readonly BindableProperty HasPrimaryImageProperty = BindableProperty.Create("HasPrimaryImage", typeof(bool), typeof(DefaultThreeRowDisplay), false, BindingMode.OneWay);
        public static readonly BindableProperty FirstLabelTextDecorationsProperty = BindableProperty.Create("FirstLabelTextDecorations", typeof(TextDecorations), typeof(DefaultThreeRowDisplay), default(TextDecorations), BindingMode.OneWay);
        public static readonly BindableProperty SecondLabelTextDecorationsProperty = BindableProperty.Create("SecondLabelTextDecorations", typeof(TextDecorations), typeof(DefaultThreeRowDisplay), default(TextDecorations), BindingMode.OneWay);
        public static readonly BindableProperty ThirdLabelTextDecorationsProperty = BindableProperty.Create("ThirdLabelTextDecorations", typeof(TextDecorations), typeof(DefaultThreeRowDisplay), default(TextDecorations), BindingMode.OneWay);
        /// <summary>
        /// Colour of the second line; until set, the line keeps its style's colour.
        /// </summary>
        public static readonly BindableProperty SecondLabelColorProperty = BindableProperty.Create("SecondLabelColor", typeof(Color), typeof(DefaultThreeRowDisplay), Color.Default, BindingMode.OneWay, propertyChanged: OnSecondLabelColorChanged);
        /// <summary>
        /// Font of the second line (face, size and attributes); until set, the line keeps its
        /// style's font.
        /// </summary>
        public static readonly BindableProperty SecondLabelFontProperty = BindableProperty.Create("SecondLabelFont", typeof(Font), typeof(DefaultThreeRowDisplay), default(Font), BindingMode.OneWay, propertyChanged: OnSecondLabelFontChanged);
        /// <summary>
        /// Builds the layout and applies the instance defaults before any caller or binding can
        /// change them, because those values are set after InitializeComponent.
        /// </summary>
        public DefaultThreeRowDisplay()
        {
            // Any exception thrown while loading the layout or wiring the tap is caught and
            // ignored, so the constructor itself does not throw, but the steps after the failing
            // one are skipped.
            try
			{
				InitializeComponent();
				// This overrides the registered default of false. It goes through SetValue rather
				// than the ShowChevron setter, so the setter's extra notification is not raised
				// here.
				SetValue(DefaultThreeRowDisplay.ShowChevronProperty, true);
				// Replaces default(LayoutOptions) with Center so the chevron sits in the middle of
				// the row vertically.
				SetValue(DefaultThreeRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Center);
				// The value false equals the registered default, so this leaves the value as it
				// was and raises no change notification.
				SetValue(DefaultThreeRowDisplay.ShowPrimaryImageProperty, false);
				var tapGestureRecognizer = new TapGestureRecognizer();
				// Command and CommandParameter are read again on each tap, so replacing either
				// later takes effect without rewiring. When Command is null, the null-conditional
				// gives null, "?? false" turns that into false, and nothing runs.
				tapGestureRecognizer.Tapped += delegate { if (Command?.CanExecute(CommandParameter) ?? false) Command?.Execute(CommandParameter); };
				// Clearing first leaves this recogniser as the only one on CellGrid, so any
				// recogniser declared in the layout is dropped and a tap cannot run the command
				// twice.
				CellGrid.GestureRecognizers.Clear();
				CellGrid.GestureRecognizers.Add(tapGestureRecognizer);
            }
            catch (Exception)
            {
            }
        }
        public double PrimaryImageWidth
        {
            get { return (double)GetValue(PrimaryImageWidthProperty); }
            set { SetValue(PrimaryImageWidthProperty, value); }
        }
        public double PrimaryImageHeight
        {
            get { return (double)GetValue(PrimaryImageHeightProperty); }
            set { SetValue(PrimaryImageHeightProperty, value); }
        }
        public string ChevronText
        {
            get { return (string)GetValue(ChevronTextProperty); }
            set
            {
                SetValue(ChevronTextProperty, value);
            }
        }
        public Style ChevronTextStyle
        {
            get { return (Style)GetValue(ChevronTextStyleProperty); }
            set { SetValue(ChevronTextStyleProperty, value); }
        }
        public LayoutOptions ChevronVerticalOptions
        {
            get { return (LayoutOptions)GetValue(ChevronVerticalOptionsProperty); }
            set { SetValue(ChevronVerticalOptionsProperty, value); }
        }
        /// <summary>
        /// No command is bound by default. A row without one still receives taps, but they do
        /// nothing.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// The same object goes to both CanExecute and Execute, so the check and the action always
        /// see the same argument.
        /// </summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        public string FirstLabelText
        {
            get { return (string)GetValue(FirstLabelTextProperty); }
            set { SetValue(FirstLabelTextProperty, value); }
        }
        /// <summary>
        /// This has no bindable property behind it and no getter, so it can be set but not
        /// data-bound or read back. It writes straight to FirstLabel, which exists only after
        /// InitializeComponent.
        /// </summary>
        public LineBreakMode FirstLabelLineBreakMode
        {
            set
            {
                FirstLabel.LineBreakMode = value;
            }
        }
        public string SecondLabelText
        {
            get { return (string)GetValue(SecondLabelTextProperty); }
            set { SetValue(SecondLabelTextProperty, value); }
        }
        /// <summary>
        /// Like FirstLabelLineBreakMode, this goes straight to ThirdLabel and can't be bound or
        /// read back.
        /// </summary>
        public LineBreakMode ThirdLabelLineBreakMode
        {
            set
            {
                ThirdLabel.LineBreakMode = value;
            }
        }
        /// <summary>
        /// SetValue already raises PropertyChanged for "ShowChevron" when the value changes. This
        /// setter then raises it a second time, even when the value is the same. Bindings that
        /// write through SetValue skip the second call.
        /// </summary>
        public bool ShowChevron
        {
            get { return (bool)GetValue(ShowChevronProperty); }
            set
            {
                SetValue(ShowChevronProperty, value);
                OnPropertyChanged("ShowChevron");
            }
        }
        /// <summary>
        /// This holds the source as a string; the class itself never turns it into an ImageSource.
        /// </summary>
        public string LayeredImageSource
        {
            get { return (string)GetValue(LayeredImageSourceProperty); }
            set
            {
                SetValue(LayeredImageSourceProperty, value);
            }
        }
        /// <summary>
        /// As with ShowChevron, the setter raises an extra PropertyChanged for "ShowLayeredImage"
        /// after SetValue.
        /// </summary>
        public bool ShowLayeredImage
        {
            get { return (bool)GetValue(ShowLayeredImageProperty); }
            set
            {
                SetValue(ShowLayeredImageProperty, value);
                OnPropertyChanged("ShowLayeredImage");
            }
        }
        /// <summary>
        /// Same pattern again: SetValue first, then an extra PropertyChanged raised
        /// unconditionally.
        /// </summary>
        public bool ShowPrimaryImage
        {
            get { return (bool)GetValue(ShowPrimaryImageProperty); }
            set { SetValue(ShowPrimaryImageProperty, value); OnPropertyChanged("ShowPrimaryImage"); }
        }
        public string ThirdLabelText
        {
            get { return (string)GetValue(ThirdLabelTextProperty); }
            set { SetValue(ThirdLabelTextProperty, value); }
        }
        public Style FirstLabelTextStyle
        {
            get { return (Style)GetValue(FirstLabelTextStyleProperty); }
            set { SetValue(FirstLabelTextStyleProperty, value); }
        }
        public Style SecondLabelTextStyle
        {
            get { return (Style)GetValue(SecondLabelTextStyleProperty); }
            set { SetValue(SecondLabelTextStyleProperty, value); }
        }
        public Style ThirdLabelTextStyle
        {
            get { return (Style)GetValue(ThirdLabelTextStyleProperty); }
            set { SetValue(ThirdLabelTextStyleProperty, value); }
        }
        public string PrimaryImageSource
        {
            get { return (string)GetValue(PrimaryImageSourceProperty); }
            set
            {
                SetValue(PrimaryImageSourceProperty, value);
            }
        }
        public bool HasPrimaryImage
        {
            get { return (bool)GetValue(HasPrimaryImageProperty); }
            set { SetValue(HasPrimaryImageProperty, value); }
        }
        /// <summary>
        /// Write-only and not bindable. It sets ChevronTextLabel.Margin directly, so the last value
        /// assigned wins, and a style on that label cannot override it.
        /// </summary>
        public Thickness ChevronTextMargin
        {
            set
            {
                ChevronTextLabel.Margin = value;
            }
        }
        public TextDecorations FirstLabelTextDecorations
        {
            get { return (TextDecorations)GetValue(FirstLabelTextDecorationsProperty); }
            set { SetValue(FirstLabelTextDecorationsProperty, value); }
        }
        public TextDecorations SecondLabelTextDecorations
        {
            get { return (TextDecorations)GetValue(SecondLabelTextDecorationsProperty); }
            set { SetValue(SecondLabelTextDecorationsProperty, value); }
        }
        public TextDecorations ThirdLabelTextDecorations
        {
            get { return (TextDecorations)GetValue(ThirdLabelTextDecorationsProperty); }
            set { SetValue(ThirdLabelTextDecorationsProperty, value); }
        }
        /// <summary>
        /// Reading this gives the stored bindable value, not SecondLabel.TextColor. If the label's
        /// colour is changed some other way, the two can differ.
        /// </summary>
        public Color SecondLabelColor
        {
            get { return (Color)GetValue(SecondLabelColorProperty); }
            set { SetValue(SecondLabelColorProperty, value); }
        }
        public Font SecondLabelFont
        {
            get { return (Font)GetValue(SecondLabelFontProperty); }
            set { SetValue(SecondLabelFontProperty, value); }
        }
        /// <summary>
        /// Runs only when the stored value actually changes. For example, assigning Red twice calls
        /// this once, so the second assignment cannot restore Red after SecondLabel.TextColor has
        /// been changed directly.
        /// </summary>
        private static void OnSecondLabelColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DefaultThreeRowDisplay)bindable).SecondLabel.TextColor = (Color)newValue;
        }
        /// <summary>
        /// Copies exactly three parts of the font onto SecondLabel.
        /// </summary>
        private static void OnSecondLabelFontChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = ((DefaultThreeRowDisplay)bindable).SecondLabel;
            var font = (Font)newValue;
            // All three label properties are overwritten on every change. A Font built with only a
            // size therefore still replaces the family and the attributes with whatever that Font
            // carries for them.
            label.FontFamily = font.FontFamily;
            label.FontSize = font.FontSize;
            label.FontAttributes = font.FontAttributes;
        }
    }
}
