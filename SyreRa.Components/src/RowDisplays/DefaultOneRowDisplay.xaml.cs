/*
 * A Xamarin.Forms row view whose bindable properties feed named child elements: a primary label, a
 * decoration label with indicator counts, an icon image, a main image and a right image. Most
 * property-changed callbacks copy the new value straight into a child element. Three commands are
 * supported (row tap, decoration tap, right-image tap), each run through tap recognizers that the
 * constructor wires once. Whether any command is set chooses between the plain and the bold title
 * style, but only until a style has been assigned. RowBalance sets the widths of the primary and
 * decoration columns. ShowDecorationGrid, ShowIndicators and ShowDecorationText are computed or
 * local values that raise their own change notifications so bindings can follow them.
 */
using System;
using System.Windows.Input;
using SyreRa.Components.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Components.Indicators;
using SyreRa.Components.Labels;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.RowDisplays
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultOneRowDisplay
    {
        /// <summary>
        /// Has no callback: the row's tap handler reads CommandParameter at tap time, so a new
        /// value takes effect on the next tap without any rewiring.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(DefaultOneRowDisplay));
        /// <summary>
        /// OnCommandChanged is also the callback of RightImageCommandProperty; it only recomputes
        /// the primary text style, because the tap handler reads Command itself each time.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(DefaultOneRowDisplay), propertyChanged: OnCommandChanged);
        /// <summary>
        /// Unlike the row's parameter, this one has a callback, because
        /// SetDecorationTextCommandGestures copies both the command and its parameter into the
        /// label; without the rewiring the label would keep the old parameter.
        /// </summary>
        public static readonly BindableProperty DecorationCommandParameterProperty = BindableProperty.Create("DecorationCommandParameter", typeof(object), typeof(DefaultOneRowDisplay), propertyChanged: OnDecorationCommandChanged);
        public static readonly BindableProperty DecorationCommandProperty = BindableProperty.Create("DecorationCommand", typeof(ICommand), typeof(DefaultOneRowDisplay), propertyChanged: OnDecorationCommandChanged);
        /// <summary>
        /// The callback turns ShowDecorationText on or off from the new text, and that in turn
        /// drives ShowDecorationGrid.
        /// </summary>
        public static readonly BindableProperty DecorationTextProperty = BindableProperty.Create("DecorationText", typeof(string), typeof(DefaultOneRowDisplay), propertyChanged: OnDecorationTextChanged);
        /// <summary>
        /// The default is looked up in Application.Current.Resources when the static fields are
        /// initialized, so that resource key (like the other resource keys read below) must exist
        /// before this type is first used. A missing key makes the type's static initialization
        /// throw.
        /// </summary>
        public static readonly BindableProperty DecorationTextStyleProperty = BindableProperty.Create("DecorationTextStyle", typeof(Style), typeof(DefaultOneRowDisplay), (Style)Application.Current.Resources["DefaultSecondaryTextStyle"]);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create("IconImageSource", typeof(string), typeof(DefaultOneRowDisplay), propertyChanged: OnIconImageSourceChanged);
        /// <summary>
        /// Has no property-changed handler in this class; the value is only stored, as it is for
        /// MainGridPaddingProperty.
        /// </summary>
        public static readonly BindableProperty IconImageLayoutBoundsProperty = BindableProperty.Create("IconImageLayoutBounds", typeof(Rectangle), typeof(DefaultOneRowDisplay), new Rectangle(0.5d,0.5d,1,1));
        public static readonly BindableProperty MainGridPaddingProperty = BindableProperty.Create("MainGridPadding", typeof(double), typeof(DefaultOneRowDisplay), 0.0);
        public static readonly BindableProperty MainImageErrorCommandProperty = BindableProperty.Create("MainImageErrorCommand", typeof(ICommand), typeof(DefaultOneRowDisplay));
        public static readonly BindableProperty MainImageSourceProperty = BindableProperty.Create("MainImageSource", typeof(string), typeof(DefaultOneRowDisplay), propertyChanged: OnMainImageSourceChanged);
        public static readonly BindableProperty MainImageLayoutBoundsProperty = BindableProperty.Create("MainImageLayoutBounds", typeof(Rectangle), typeof (DefaultOneRowDisplay), new Rectangle(0,0,1,1));
        /// <summary>
        /// The default colour also comes from the application resources at static initialization.
        /// </summary>
        public static readonly BindableProperty PlaceholderBackgroundColorProperty = BindableProperty.Create("PlaceholderBackgroundColor", typeof(Color), typeof(DefaultOneRowDisplay), (Color)Application.Current.Resources["Color26"]);
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(DefaultOneRowDisplay));
        public static readonly BindableProperty PrimaryTextProperty = BindableProperty.Create("PrimaryText", typeof(string), typeof(DefaultOneRowDisplay));
        public static readonly BindableProperty PrimaryTextStyleProperty = BindableProperty.Create("PrimaryTextStyle", typeof(Style), typeof(DefaultOneRowDisplay), (Style)Application.Current.Resources["DefaultRowTitleStyle"]);
        /// <summary>
        /// Shares OnIndicatorCountChanged with YellowIndicatorCountProperty; both only re-raise the
        /// computed ShowIndicators and ShowDecorationGrid.
        /// </summary>
        public static readonly BindableProperty RedIndicatorCountProperty = BindableProperty.Create("RedIndicatorCount", typeof(int), typeof(DefaultOneRowDisplay), 0, propertyChanged: OnIndicatorCountChanged);
        /// <summary>
        /// No callback; the right image's tap handler reads this value at tap time.
        /// </summary>
        public static readonly BindableProperty RightImageSourceProperty = BindableProperty.Create("RightImageSource", typeof(string), typeof(DefaultOneRowDisplay));
        public static readonly BindableProperty RightImageCommandParameterProperty = BindableProperty.Create("RightImageCommandParameter", typeof(object), typeof(DefaultOneRowDisplay));
        public static readonly BindableProperty RightImageCommandProperty = BindableProperty.Create("RightImageCommand", typeof(ICommand), typeof(DefaultOneRowDisplay), propertyChanged: OnCommandChanged);
        /// <summary>
        /// Xamarin.Forms does not run propertyChanged for a default value. So the columns keep the
        /// widths they were created with until RowBalance is actually set.
        /// </summary>
        public static readonly BindableProperty RowBalanceProperty = BindableProperty.Create("RowBalance", typeof(RowDisplayTextBalance), typeof(DefaultOneRowDisplay), RowDisplayTextBalance.Primary, propertyChanged: OnDecorationBalanceChanged);
        public static readonly BindableProperty TextLayoutMarginProperty = BindableProperty.Create("TextLayoutMargin", typeof(Thickness), typeof(DefaultOneRowDisplay), new Thickness(0));
        public static readonly BindableProperty YellowIndicatorCountProperty = BindableProperty.Create("YellowIndicatorCount", typeof(int), typeof(DefaultOneRowDisplay), 0, propertyChanged: OnIndicatorCountChanged);
        /// <summary>
        /// Registered under the name "RightImageHeight", the name of the CLR property, although the
        /// field is named ...RequestProperty. The 13.0 default is not pushed into RightImage,
        /// because the callback only runs on a change.
        /// </summary>
        public static readonly BindableProperty RightImageHeightRequestProperty = BindableProperty.Create("RightImageHeight", typeof(double), typeof(DefaultOneRowDisplay), 13.0, propertyChanged:OnRightImageHeightChanged);
        /// <summary>
        /// Same pattern as the height: the 8.0 default reaches RightImage.WidthRequest only when a
        /// later change runs OnRightImageWidthChanged.
        /// </summary>
        public static readonly BindableProperty RightImageWidthRequestProperty = BindableProperty.Create("RightImageWidth", typeof(double), typeof(DefaultOneRowDisplay), 8.0, propertyChanged:OnRightImageWidthChanged);
        /// <summary>
        /// Vertical place of the right-hand group (decoration and right image, the row's chevron);
        /// CenterAndExpand by default, as the markup lays it out.
        /// </summary>
        public static readonly BindableProperty ChevronVerticalOptionsProperty = BindableProperty.Create("ChevronVerticalOptions", typeof(LayoutOptions), typeof(DefaultOneRowDisplay), LayoutOptions.CenterAndExpand, propertyChanged: OnChevronVerticalOptionsChanged);
        /// <summary>
        /// The callback copies the value to MainImage.Margin; the default of 0 is not applied.
        /// </summary>
        public static readonly BindableProperty MainImageMarginProperty = BindableProperty.Create("MainImageMargin", typeof(Thickness), typeof(DefaultOneRowDisplay), new Thickness(0), propertyChanged: OnMainImageMarginChanged);
        /// <summary>
        /// RowLayout by default: the row's inner layout takes the taps and runs Command.
        /// FullContent lets taps anywhere in the row through to the row view itself, for pages that
        /// put their own tap recognizer on the row.
        /// </summary>
        public static readonly BindableProperty MotionAreaProperty = BindableProperty.Create("MotionArea", typeof(MotionArea), typeof(DefaultOneRowDisplay), MotionArea.RowLayout, propertyChanged: OnMotionAreaChanged);
        /// <summary>
        /// Pulls the row's layout this far into the space above and below it, so rows stacked with
        /// spacing sit closer together. 0 by default.
        /// </summary>
        public static readonly BindableProperty NegativeSpacingYProperty = BindableProperty.Create("NegativeSpacingY", typeof(double), typeof(DefaultOneRowDisplay), 0.0, propertyChanged: OnNegativeSpacingYChanged);
        /// <summary>
        /// Colour of the placeholder text; until set, the label keeps its style's colour.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create("PlaceholderTextColor", typeof(Color), typeof(DefaultOneRowDisplay), Color.Default, propertyChanged: OnPlaceholderTextColorChanged);

        /// <summary>
        /// Changed only through the ShowDecorationText setter, so that the change notifications are
        /// raised together with it.
        /// </summary>
        private bool _showDecorationText;
        /// <summary>
        /// Backing value for ShowImageGrid; only its public setter changes it.
        /// </summary>
        private bool _showImageGrid;

        /// <summary>
        /// The three wiring calls depend on the named elements that InitializeComponent creates, so
        /// it has to run first.
        /// </summary>
        public DefaultOneRowDisplay()
        {
            // Any exception in these steps is caught and ignored, so the constructor still
            // returns; the steps after the one that threw do not run.
            try
            {
                InitializeComponent();
                // At this point DecorationCommand is usually null, so this call just sets
                // ActOnGestures off on the decoration label until a command arrives.
                SetDecorationTextCommandGestures();
                SetCellLayoutCommandGestures();
                AddRightImageGestureRecognizer();
            }
            catch (Exception)
            {
                
            }
            
        }

        /// <summary>
        /// Becomes true in the PrimaryTextStyle setter and is never reset. Once it is true,
        /// SetPrimaryTextStyleByCommandsExistence stops choosing a style.
        /// </summary>
        private bool IsPrimaryStyleAssigned { set; get; }
        /// <summary>
        /// Write-only: passed straight to the label and not stored as a bindable property, so it
        /// can't be bound and can't be read back.
        /// </summary>
        public LineBreakMode PrimaryTextLabelLineBreakMode { set => PrimaryTextLabel.LineBreakMode = value; }
        public double RightImageHeight
        {
            get => (double)GetValue(RightImageHeightRequestProperty);
            set => SetValue(RightImageHeightRequestProperty, value);
        }
        public double RightImageWidth
        {
            get => (double)GetValue(RightImageWidthRequestProperty);
            set => SetValue(RightImageWidthRequestProperty, value);
        }
        public LayoutOptions ChevronVerticalOptions
        {
            get => (LayoutOptions)GetValue(ChevronVerticalOptionsProperty);
            set => SetValue(ChevronVerticalOptionsProperty, value);
        }
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        public ICommand DecorationCommand
        {
            get => (ICommand)GetValue(DecorationCommandProperty);
            set => SetValue(DecorationCommandProperty, value);
        }
        public object DecorationCommandParameter
        {
            get => GetValue(DecorationCommandParameterProperty);
            set => SetValue(DecorationCommandParameterProperty, value);
        }
        public string DecorationText
        {
            get => (string) GetValue(DecorationTextProperty);
            set => SetValue(DecorationTextProperty, value);
        }
        public string DecorationTextAutomationId
        {
            set => DecorationTextLabel.AutomationId = value;
        }
        public Thickness DecorationTextMargin
        {
            set => DecorationTextLabel.Margin = value;
        }
        public Style DecorationTextStyle
        {
            get => (Style) GetValue(DecorationTextStyleProperty);
            set => SetValue(DecorationTextStyleProperty, value);
        }
        public string IconImageAutomationId
        {
            set => IconImage.AutomationId = value;
        }
        public string IconImageSource
        {
            get => (string)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }
        public Rectangle IconImageLayoutBounds
        {
            get => (Rectangle)GetValue(IconImageLayoutBoundsProperty);
            set => SetValue(IconImageLayoutBoundsProperty, value);
        }
        public double MainGridPadding
        {
            get => (double)GetValue(MainGridPaddingProperty);
            set => SetValue(MainGridPaddingProperty, value);
        }
        public string MainImageAutomationId
        {
            set => MainImage.AutomationId = value;
        }
        public ICommand MainImageErrorCommand
        {
            get => (ICommand)GetValue(MainImageErrorCommandProperty);
            set => SetValue(MainImageErrorCommandProperty, value);
        }
        public string MainImageSource
        {
            get => (string)GetValue(MainImageSourceProperty);
            set => SetValue(MainImageSourceProperty, value);
        }
        public Rectangle MainImageLayoutBounds
        {
            get => (Rectangle)GetValue(MainImageLayoutBoundsProperty);
            set => SetValue(MainImageLayoutBoundsProperty, value);
        }
        public Thickness MainImageMargin
        {
            get => (Thickness)GetValue(MainImageMarginProperty);
            set => SetValue(MainImageMarginProperty, value);
        }
        public MotionArea MotionArea
        {
            get => (MotionArea)GetValue(MotionAreaProperty);
            set => SetValue(MotionAreaProperty, value);
        }
        public double NegativeSpacingY
        {
            get => (double)GetValue(NegativeSpacingYProperty);
            set => SetValue(NegativeSpacingYProperty, value);
        }
        public Color PlaceholderBackgroundColor
        {
            get => (Color)GetValue(PlaceholderBackgroundColorProperty);
            set => SetValue(PlaceholderBackgroundColorProperty, value);
        }
        public string PlaceholderText
        {
            get => (string) GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }
        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }
        public string PlaceholderTextAutomationId
        {
            set => PlaceholderTextLabel.AutomationId = value;
        }
        public string PrimaryText
        {
            get => (string) GetValue(PrimaryTextProperty);
            set => SetValue(PrimaryTextProperty, value);
        }
        public string PrimaryTextAutomationId
        {
            set => PrimaryTextLabel.AutomationId = value;
        }
        public Thickness PrimaryTextLabelMargin
        {
            set => PrimaryTextLabel.Margin = value;
        }
        /// <summary>
        /// Write-only like the other label pass-throughs. The value reaches WidthRequest only when
        /// PrimaryTextLabel.IsAssigned() is true and the value is positive, so setting 0 or a
        /// negative number leaves the previous width request in place.
        /// </summary>
        public double PrimaryTextLabelWidth
        {
            set
            {
                if (PrimaryTextLabel.IsAssigned() && value > 0)
                {
                    PrimaryTextLabel.WidthRequest = value;
                }
            } 
        }
        public Thickness RightImageMargin
        {
            set => RightImage.Margin = value;
        }
        /// <summary>
        /// Setting the style from any caller, including the automatic choice in
        /// SetPrimaryTextStyleByCommandsExistence, marks it as assigned.
        /// </summary>
        public Style PrimaryTextStyle
        {
            get => (Style)GetValue(PrimaryTextStyleProperty);
            set
            {
                SetValue(PrimaryTextStyleProperty, value);
                IsPrimaryStyleAssigned = true;
            }
        }
        public int RedIndicatorCount
        {
            get => (int) GetValue(RedIndicatorCountProperty);
            set => SetValue(RedIndicatorCountProperty, value);
        }
        public ICommand RightImageCommand
        {
            get => (ICommand) GetValue(RightImageCommandProperty);
            set => SetValue(RightImageCommandProperty, value);
        }
        public object RightImageCommandParameter
        {
            get => GetValue(RightImageCommandParameterProperty);
            set => SetValue(RightImageCommandParameterProperty, value);
        }
        public string RightImageSource
        {
            get => (string) GetValue(RightImageSourceProperty);
            set => SetValue(RightImageSourceProperty, value);
        }
        public RowDisplayTextBalance RowBalance
        {
            get => (RowDisplayTextBalance)GetValue(RowBalanceProperty);
            set => SetValue(RowBalanceProperty, value);
        }
        /// <summary>
        /// Computed, so it has no notification of its own; the ShowDecorationText setter and
        /// OnIndicatorCountChanged raise "ShowDecorationGrid" for it.
        /// </summary>
        public bool ShowDecorationGrid => ShowDecorationText || ShowIndicators;
        public bool ShowDecorationText
        {
            get => _showDecorationText;
            set
            {
                // ShowDecorationGrid is derived from this value, so both notifications have to be
                // raised, or bindings on the grid would go stale.
                _showDecorationText = value;
                OnPropertyChanged("ShowDecorationText");
                OnPropertyChanged("ShowDecorationGrid");
            }
        }
        /// <summary>
        /// Nothing in this class reads or sets this value apart from its bindings; the setter
        /// always raises the notification, even when the value is unchanged.
        /// </summary>
        public bool ShowImageGrid
        {
            get => _showImageGrid;
            set
            {
                _showImageGrid = value;
                OnPropertyChanged("ShowImageGrid");
            }
        }
        /// <summary>
        /// Example: Yellow 0 and Red 2 gives true. Zero or negative counts in both give false.
        /// </summary>
        public bool ShowIndicators => YellowIndicatorCount > 0 || RedIndicatorCount > 0;
        public Thickness TextLayoutMargin
        {
            get => (Thickness) GetValue(TextLayoutMarginProperty);
            set => SetValue(TextLayoutMarginProperty, value);
        }
        public int YellowIndicatorCount
        {
            get => (int) GetValue(YellowIndicatorCountProperty);
            set => SetValue(YellowIndicatorCountProperty, value);
        }
        /// <summary>
        /// Clearing each source to null before assigning it again makes the image see two changes,
        /// so it loads again even when the source string is the same as before. Here null sources
        /// are applied as they are, unlike in the source callbacks.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            IconImage.Source = null;
            IconImage.Source = IconImageSource;
            MainImage.Source = null;
            MainImage.Source = MainImageSource;

            base.OnBindingContextChanged();
        }
        /// <summary>
        /// If the new value is not a double, the old value is written back instead; the old value
        /// is then cast to double, which assumes the old value was a double.
        /// </summary>
        private static void OnRightImageHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var display = (DefaultOneRowDisplay)bindable;
            if (newValue is double val)
                display.RightImage.HeightRequest = val;
            else
                display.RightImage.HeightRequest = (double)oldValue;
        }
        /// <summary>
        /// Mirrors the height callback for WidthRequest.
        /// </summary>
        private static void OnRightImageWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var display = (DefaultOneRowDisplay)bindable;
            if (newValue is double val)
                display.RightImage.WidthRequest = val;
            else
                display.RightImage.WidthRequest = (double)oldValue;
        }
        /// <summary>
        /// Sets the star or auto widths of the primary and decoration columns. The flags are tested
        /// in a fixed order, and a value that carries several flags takes the first branch that
        /// matches.
        /// </summary>
        private static void OnDecorationBalanceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                // Returns without changing anything if the object is not this row type or the
                // value is not a RowDisplayTextBalance.
                if (null == bindable as DefaultOneRowDisplay || !(newValue is RowDisplayTextBalance balance))
                    return;
                // Names as they stand: "auto" is 30 star, "shorty" is 70 star, "normal" is 1 star,
                // and "reallyshort" is the Auto size that fits the content.
                var auto = new GridLength(30, GridUnitType.Star);
                var shorty = new GridLength(70, GridUnitType.Star);
                var normal = new GridLength(1, GridUnitType.Star);
                var reallyshort = new GridLength(1, GridUnitType.Auto);
                // With BalancedDecorationAuto, the decoration column sizes to its content and the
                // primary column takes all the star space that is left.
                if (balance.HasFlag(RowDisplayTextBalance.BalancedDecorationAuto))
                {
                    var display = bindable as DefaultOneRowDisplay;
                    display.PrimaryTextColumn.Width = normal;
                    display.DecorationTextColumn.Width = reallyshort;
                }
                else if (balance.HasFlag(RowDisplayTextBalance.BalancedPrimaryAuto))
                {
                    var display = bindable as DefaultOneRowDisplay;
                    display.PrimaryTextColumn.Width = reallyshort;
                    display.DecorationTextColumn.Width = normal;
                }
                else if (balance.HasFlag(RowDisplayTextBalance.Balanced))
                {
                    var display = bindable as DefaultOneRowDisplay;
                    display.PrimaryTextColumn.Width = normal;
                    display.DecorationTextColumn.Width = normal;
                }
                else if (balance.HasFlag(RowDisplayTextBalance.Decoration))
                {
                    var display = bindable as DefaultOneRowDisplay;
                    display.PrimaryTextColumn.Width = normal;
                    display.DecorationTextColumn.Width = reallyshort;
                }
                else
                {
                    var display = bindable as DefaultOneRowDisplay;
                    display.PrimaryTextColumn.Width = shorty;
                    display.DecorationTextColumn.Width = auto;
                }
            }
            catch (Exception ex)
            {
                // Failures are written to the console and the column widths stay as they were.
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Moves the whole DecorationLayout, not just the right image.
        /// </summary>
        private static void OnChevronVerticalOptionsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DefaultOneRowDisplay)bindable).DecorationLayout.VerticalOptions = (LayoutOptions)newValue;
        }
        private static void OnMainImageMarginChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DefaultOneRowDisplay)bindable).MainImage.Margin = (Thickness)newValue;
        }
        private static void OnMotionAreaChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // An input-transparent layout passes every tap, its children's included, to the row
            // view; the layout's own tap recognizer, which runs Command, then no longer fires.
            ((DefaultOneRowDisplay)bindable).CellLayout.InputTransparent = (MotionArea)newValue == MotionArea.FullContent;
        }
        /// <summary>
        /// Example: from 0 to 8, change is 8, so Top and Bottom each drop by 8. Then from 8 to 5,
        /// change is -3, so they rise by 3, leaving the markup margin minus 5.
        /// </summary>
        private static void OnNegativeSpacingYChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only the change is applied, so the margins set in markup are kept underneath it.
            var layout = ((DefaultOneRowDisplay)bindable).CellLayout;
            var change = (double)newValue - (double)oldValue;
            var margin = layout.Margin;
            layout.Margin = new Thickness(margin.Left, margin.Top - change, margin.Right, margin.Bottom - change);
        }
        /// <summary>
        /// With the Color.Default default the callback never runs, so the label keeps its style's
        /// colour as long as the property is not set.
        /// </summary>
        private static void OnPlaceholderTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((DefaultOneRowDisplay)bindable).PlaceholderTextLabel.TextColor = (Color)newValue;
        }
        /// <summary>
        /// The comparison is between boxed objects, so it is by reference. A null newValue fails
        /// the string pattern, which leaves ShowDecorationText at its previous value.
        /// </summary>
        private static void OnDecorationTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != newValue)
            {
                // ShowDecorationText is set to the negation of text.IsBlank().
                if (null != bindable as DefaultOneRowDisplay && newValue is string text)
                    ((DefaultOneRowDisplay) bindable).ShowDecorationText = !text.IsBlank();
            }
        }
        /// <summary>
        /// Both DecorationCommand and DecorationCommandParameter come here. The label is wired
        /// again with the current pair, and then the primary style is chosen again.
        /// </summary>
        private static void OnDecorationCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DefaultOneRowDisplay display))
                return;
            display.SetDecorationTextCommandGestures();
            SetPrimaryTextStyleByCommandsExistence(display);
        }
        /// <summary>
        /// A null or non-string value returns early and leaves the current icon in place. Only
        /// OnBindingContextChanged assigns a null source.
        /// </summary>
        private static void OnIconImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DefaultOneRowDisplay display) || 
                !(newValue is string source))
                return;
            display.IconImage.Source = source;
        }
        /// <summary>
        /// The counts are not stored here; only the computed values derived from them are
        /// announced.
        /// </summary>
        private static void OnIndicatorCountChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DefaultOneRowDisplay display))
                return;
            display.OnPropertyChanged("ShowDecorationGrid");
            display.OnPropertyChanged("ShowIndicators");
        }
        /// <summary>
        /// Same early return as the icon: a null source does not clear MainImage here.
        /// </summary>
        private static void OnMainImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {

            if (!(bindable is DefaultOneRowDisplay display) ||
                !(newValue is string source))
                return;
            display.MainImage.Source = source;
        }
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DefaultOneRowDisplay display))
                return;
            SetPrimaryTextStyleByCommandsExistence(display);
        }
        /// <summary>
        /// Bold title style if any of the three commands is set, plain style if none is. Because
        /// the choice goes through the PrimaryTextStyle setter, it sets IsPrimaryStyleAssigned. So
        /// only the first call picks a style, and every later command change returns at the first
        /// check.
        /// </summary>
        private static void SetPrimaryTextStyleByCommandsExistence(DefaultOneRowDisplay display)
        {
            if (display.IsPrimaryStyleAssigned) return;
            if (null == display.Command && null == display.DecorationCommand && null == display.RightImageCommand)
                display.PrimaryTextStyle = (Style) Application.Current.Resources["DefaultRowTitleStyle"];
            else
                display.PrimaryTextStyle = (Style) Application.Current.Resources["DefaultRowTitleBoldStyle"];
        }
        /// <summary>
        /// With a null command the label only has ActOnGestures set to false; its previous Command
        /// and CommandParameter are left in place. With a command, both values are copied before
        /// gestures are turned on.
        /// </summary>
        private void SetDecorationTextCommandGestures()
        {
            if(null == DecorationCommand)
            {
                DecorationTextLabel.ActOnGestures = false;
                return;
            }
            DecorationTextLabel.Command = DecorationCommand;
            DecorationTextLabel.CommandParameter = DecorationCommandParameter;
            DecorationTextLabel.ActOnGestures = true;
        }
        /// <summary>
        /// One recognizer is created, and it reads Command and CommandParameter when a tap happens,
        /// so it never needs to be wired again when they change.
        /// </summary>
        private void SetCellLayoutCommandGestures()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                // Does nothing if Command is null or CanExecute returns false for the current
                // parameter.
                if (Command?.CanExecute(CommandParameter) ?? false) Command?.Execute(CommandParameter);
            };
            // Clearing first leaves this recognizer as the only one on CellLayout, so a second
            // call does not make a tap run the command twice.
            CellLayout.GestureRecognizers.Clear();
            CellLayout.GestureRecognizers.Add(tapGestureRecognizer);
        }
        /// <summary>
        /// As with the row, the right image gets a single recognizer that reads its command,
        /// parameter and source at tap time.
        /// </summary>
        private void AddRightImageGestureRecognizer()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, e) => {
                                                            // The command runs only if CanExecute is true and
                                                            // RightImageSource is not equal to string.Empty. The
                                                            // comparison is by value, so a null source does not
                                                            // stop the command.
                                                            if ((RightImageCommand?.CanExecute(RightImageCommandParameter)??false) &&
                                                                 RightImageSource != string.Empty)
                                                                RightImageCommand?.Execute(RightImageCommandParameter); };
            // Removes any recognizers already on RightImage before this one is added.
            RightImage.GestureRecognizers.Clear();
            RightImage.GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}
