/*
 * Shows a tappable list row made of up to three text lines, an optional icon, main, overlay and
 * right image, decoration text and coloured indicator counts. Most settings are bindable
 * properties whose values the XAML reads; setter-only properties write straight into named child
 * views and keep no value of their own. Tapping the row runs the bound Command if it can execute,
 * and each binding context change reloads the images. Computed visibility flags are refreshed by
 * static change callbacks that raise notifications for them.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.RowDisplays
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultTwoRowDisplay : ContentView
    {
        /// <summary>
        /// When false, OnBindingContextChanged leaves all four image sources as they are.
        /// </summary>
        public bool SetImageSourcesOnBindingContextChanged { get; set; } = true;

        /// <summary>
        /// Builds the XAML tree, then attaches the single tap handler; any exception thrown here is
        /// swallowed, leaving the view partly built.
        /// </summary>
        public DefaultTwoRowDisplay()
        {
            try
            {
                InitializeComponent();

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The handler reads Command and CommandParameter at tap time, so later binding
                // changes take effect without re-registering.
                tapGestureRecognizer.Tapped += (sender, e) =>
                 {
                     // With no Command the null-coalescing yields false, so a tap does nothing;
                     // Execute is called only after CanExecute returns true for the same
                     // parameter.
                     if ((Command?.CanExecute(CommandParameter) ?? false))
                         Command?.Execute(CommandParameter);
                 };

                // Clearing first leaves this handler as the only recognizer on the row layout.
                CellLayout.GestureRecognizers.Clear();
                CellLayout.GestureRecognizers.Add(tapGestureRecognizer);
            }
            catch (Exception)
            {
            }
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

        public string DecorationText
        {
            get => (string)GetValue(DecorationTextProperty);
            set => SetValue(DecorationTextProperty, value);
        }
        /// <summary>
        /// Setter-only properties like this one push the value into a child view at once; they have
        /// no getter, so they can be set from XAML but not read or bound two-way.
        /// </summary>
        public int LabelsGridColumnSpan { set => Grid.SetColumnSpan(LabelsLayout, value); }
        public int SecondaryTextMaxLines { set => SecondaryTextLabel.MaxLines = value; }
        public string DecorationTextAutomationId { set => DecorationTextLabel.AutomationId = value; }
        
        public Style DecorationTextStyle
        {
            get => (Style)GetValue(DecorationTextStyleProperty);
            set => SetValue(DecorationTextStyleProperty, value);
        }

        public string IconImageSource
        {
            get => (string)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        public byte[] MainImageSourceWithBytes
        {
            get => (byte[])GetValue(MainImageSourceWithBytesProperty);
            set => SetValue(MainImageSourceWithBytesProperty, value);
        }

        public string ImageAutomationId { set => MainImage.AutomationId = value; }

        public bool IsLayoutAutomaticProperty
        {
            get => (bool)GetValue(IsLayoutAutomaticPropertyProperty);
            set => SetValue(IsLayoutAutomaticPropertyProperty, value);
        }

        public LayoutOptions LabelVerticalOptions
        {
            get => (LayoutOptions)GetValue(LabelVerticalOptionsProperty);
            set => SetValue(LabelVerticalOptionsProperty, value);
        }

        /// <summary>
        /// The value is in seconds, so 3600 caches the main image for one hour.
        /// </summary>
        public double MainImageCacheDuration { set => MainImage.CacheDuration = TimeSpan.FromSeconds(value); }

        public string MainImageSource
        {
            get => (string)GetValue(MainImageSourceProperty);
            set => SetValue(MainImageSourceProperty, value);
        }

        public string OverlayImageSource
        {
            get => (string)GetValue(OverlayImageSourceProperty);
            set => SetValue(OverlayImageSourceProperty, value);
        }

        public Color PlaceholderBackgroundColor
        {
            get => (Color)GetValue(PlaceholderBackgroundColorProperty);
            set => SetValue(PlaceholderBackgroundColorProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public string PlaceholderTextAutomationId { set => PlaceholderTextLabel.AutomationId = value; }
        public string PrimaryText
        {
            get => (string)GetValue(PrimaryTextProperty);
            set => SetValue(PrimaryTextProperty, value);
        }
        public string PrimaryTextAutomationId { set => PrimaryTextLabel.AutomationId = value; }
        public Style PrimaryTextStyle
        {
            get => (Style)GetValue(PrimaryTextStyleProperty);
            set => SetValue(PrimaryTextStyleProperty, value);
        }

        public double PrimaryTextLabelWidth { set => PrimaryTextLabel.WidthRequest = value; }

        public Thickness DecorationLayoutMargin { set => DecorationLayout.Margin = value; }

        public int RedIndicatorCount
        {
            get => (int)GetValue(RedIndicatorCountProperty);
            set => SetValue(RedIndicatorCountProperty, value);
        }
        public string RightImageSource
        {
            get => (string)GetValue(RightImageSourceProperty);
            set => SetValue(RightImageSourceProperty, value);
        }

        public int RightImageWidth { set => RightImage.WidthRequest = value; }
        public int RightImageHeight { set => RightImage.HeightRequest = value; }

        public string SecondaryText
        {
            get => (string)GetValue(SecondaryTextProperty);
            set => SetValue(SecondaryTextProperty, value);
        }
        public string SecondaryTextAutomationId { set => SecondaryTextLabel.AutomationId = value; }
        public Style SecondaryTextStyle
        {
            get => (Style)GetValue(SecondaryTextStyleProperty);
            set => SetValue(SecondaryTextStyleProperty, value);
        }

        /// <summary>
        /// True if either part of the decoration area has content; for example, no text, Yellow 0
        /// and Red 2 gives true through ShowIndicators.
        /// </summary>
        public bool ShowDecorationGrid => ShowDecorationText || ShowIndicators;
        /// <summary>
        /// True only when the text has at least one non-whitespace character, so "  " and null both
        /// give false.
        /// </summary>
        public bool ShowDecorationText => !string.IsNullOrWhiteSpace(DecorationText) && !string.IsNullOrEmpty(DecorationText);
        public bool ShowImageGrid
        {
            get => (bool)GetValue(ShowImageGridProperty);
            set => SetValue(ShowImageGridProperty, value);
        }
        /// <summary>
        /// Counts of zero or below hide the indicators; only a positive yellow or red count shows
        /// them.
        /// </summary>
        public bool ShowIndicators => YellowIndicatorCount > 0 || RedIndicatorCount > 0;
        public string TertiaryText
        {
            get => (string)GetValue(TertiaryTextProperty);
            set => SetValue(TertiaryTextProperty, value);
        }
        public string TertiaryTextAutomationId { set => TertiaryTextLabel.AutomationId = value; }
        public Thickness TextLayoutMargin
        {
            get => (Thickness)GetValue(TextLayoutMarginProperty);
            set => SetValue(TextLayoutMarginProperty, value);
        }
        public int YellowIndicatorCount
        {
            get => (int)GetValue(YellowIndicatorCountProperty);
            set => SetValue(YellowIndicatorCountProperty, value);
        }

        public LineBreakMode PrimaryTextLabelLineBreakMode { set => PrimaryTextLabel.LineBreakMode = value; }
        public LineBreakMode SecondaryTextLabelLineBreakMode { set => SecondaryTextLabel.LineBreakMode = value; }

        public Color CellGridBackgroundColor
        {
            get => (Color)GetValue(CellGridBackgroundColorProperty);
            set => SetValue(CellGridBackgroundColorProperty, value);
        }

        /// <summary>
        /// Each image is set to null before its new source, so the image control sees a change even
        /// when a reused row gets the same source string and reloads it.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            if (SetImageSourcesOnBindingContextChanged)
            {
                IconImage.Source = null;
                IconImage.Source = IconImageSource;

                MainImageWithBytes.Source = null;
                // The stream factory runs whenever the loader asks for the image, so it wraps
                // whatever byte array MainImageSourceWithBytes holds at that moment.
                MainImageWithBytes.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(MainImageSourceWithBytes));

                MainImage.Source = null;
                MainImage.Source = MainImageSource;

                OverlayImage.Source = null;
                OverlayImage.Source = OverlayImageSource;
            }
            // The base call comes after the images are reset.
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// ShowDecorationText and ShowDecorationGrid are computed, not stored, so bindings on them
        /// only update when these notifications are raised by hand.
        /// </summary>
        private static void OnDecorationTextChanged(BindableObject bindable,
                                            object oldvalue,
                                            object newvalue)
        {
            var displayView = bindable as DefaultTwoRowDisplay;

            displayView?.OnPropertyChanged("ShowDecorationText");
            displayView?.OnPropertyChanged("ShowDecorationGrid");
        }

        /// <summary>
        /// A change to either indicator count can flip both ShowIndicators and ShowDecorationGrid,
        /// so both are announced.
        /// </summary>
        private static void OnIndicatorCountChanged(BindableObject bindable,
                                            object oldvalue,
                                            object newvalue)
        {
            var displayView = bindable as DefaultTwoRowDisplay;

            displayView?.OnPropertyChanged("ShowDecorationGrid");
            displayView?.OnPropertyChanged("ShowIndicators");
        }

        private static void OnIsLayoutAutomaticChanged(BindableObject bindable,
                                           object oldvalue,
                                           object newvalue)
        {
            // The method ignores a non-bool value or another bindable type.
            if (!(bindable is DefaultTwoRowDisplay displayView) || !(newvalue is bool))
                return;

            var newVal = (bool)newvalue;

            // True sets WidthRequest to -1, the Xamarin.Forms value for no requested width, so the
            // labels size themselves; false pins them to 250 units.
            if (newVal)
                displayView.LabelsLayout.WidthRequest = -1;
            else
                displayView.LabelsLayout.WidthRequest = 250;
        }
    }
}
