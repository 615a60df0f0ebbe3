/*
 * Builds a navigation row in its constructor and drives it through bindable properties. Each child
 * control is bound to one of this control's own properties, with the control itself as the binding
 * source. Setting a property by code, style or binding therefore updates the matching child at
 * once. The children sit in one horizontal stack in a fixed order. Hiding is done through
 * IsVisible bindings, never by removing children.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Buttons
{
    /// <summary>
    /// A row that leads to another page: an icon (image or short text), the text, an optional
    /// indicator icon, a spinner while loading, and a navigation chevron. Its look can be replaced
    /// through ControlTemplate, as the app's NavigationButton styles do.
    /// </summary>
    public class NavigationButton : ContentView
    {
        /// <summary>
        /// Text for the middle label; the default null leaves that label empty but still in the
        /// row.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(NavigationButton), default(string));

        /// <summary>
        /// Image shown at the start of the row.
        /// </summary>
        public static readonly BindableProperty ImageIconProperty = BindableProperty.Create(nameof(ImageIcon), typeof(ImageSource), typeof(NavigationButton), default(ImageSource));

        /// <summary>
        /// Short text shown at the start of the row in place of an image.
        /// </summary>
        public static readonly BindableProperty ImageIconTextProperty = BindableProperty.Create(nameof(ImageIconText), typeof(string), typeof(NavigationButton), default(string));

        /// <summary>
        /// Image shown before the chevron, for example a count or warning badge.
        /// </summary>
        public static readonly BindableProperty IndicatorIconProperty = BindableProperty.Create(nameof(IndicatorIcon), typeof(ImageSource), typeof(NavigationButton), default(ImageSource));

        /// <summary>
        /// The chevron at the end of the row.
        /// </summary>
        public static readonly BindableProperty NavigationIconProperty = BindableProperty.Create(nameof(NavigationIcon), typeof(ImageSource), typeof(NavigationButton), default(ImageSource));

        /// <summary>
        /// Bound to the chevron's IsVisible; it defaults to true, so the chevron shows unless a
        /// caller sets this to false.
        /// </summary>
        public static readonly BindableProperty NavigationIconIsVisibleProperty = BindableProperty.Create(nameof(NavigationIconIsVisible), typeof(bool), typeof(NavigationButton), true);

        /// <summary>
        /// Whether the chevron dims while the row is pressed.
        /// </summary>
        public static readonly BindableProperty NavigationIconAdjustsWhenPressedProperty = BindableProperty.Create(nameof(NavigationIconAdjustsWhenPressed), typeof(bool), typeof(NavigationButton), true);

        /// <summary>
        /// Shows the spinner in place of the chevron.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(NavigationButton), false);

        /// <summary>
        /// Shows the spinner in place of the image icon.
        /// </summary>
        public static readonly BindableProperty IsLoadingWithImageIconProperty = BindableProperty.Create(nameof(IsLoadingWithImageIcon), typeof(bool), typeof(NavigationButton), false);

        /// <summary>
        /// Shows the spinner in place of the icon text.
        /// </summary>
        public static readonly BindableProperty IsLoadingWithImageIconTextProperty = BindableProperty.Create(nameof(IsLoadingWithImageIconText), typeof(bool), typeof(NavigationButton), false);

        public static readonly BindableProperty LoadingColorProperty = BindableProperty.Create(nameof(LoadingColor), typeof(Color), typeof(NavigationButton), Color.Default);

        public static readonly BindableProperty LoadingBackgroundColorProperty = BindableProperty.Create(nameof(LoadingBackgroundColor), typeof(Color), typeof(NavigationButton), Color.Default);

        public static readonly BindableProperty LoadingBorderColorProperty = BindableProperty.Create(nameof(LoadingBorderColor), typeof(Color), typeof(NavigationButton), Color.Default);

        /// <summary>
        /// Bound to the spinner's Color; Color.Default leaves the platform's own spinner color in
        /// place.
        /// </summary>
        public static readonly BindableProperty SpinnerColorProperty = BindableProperty.Create(nameof(SpinnerColor), typeof(Color), typeof(NavigationButton), Color.Default);

        /// <summary>
        /// Whether the row casts a shadow.
        /// </summary>
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(bool), typeof(NavigationButton), false);

        /// <summary>
        /// Every binding below uses source: this instead of the BindingContext. A BindingContext
        /// inherited from a page or list item never redirects them, so a view model reaches this
        /// control only by binding to its properties.
        /// </summary>
        public NavigationButton()
        {
            // Nothing binds this image's IsVisible, so its 24 by 24 slot and the gap after it stay
            // in the row even when ImageIcon is null.
            var iconImage = new Xamarin.Forms.Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
            iconImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(ImageIcon), source: this));

            // This label is also always visible; if both ImageIcon and ImageIconText are set, the
            // image and the text show side by side.
            var iconText = new Label { VerticalOptions = LayoutOptions.Center };
            iconText.SetBinding(Label.TextProperty, new Binding(nameof(ImageIconText), source: this));

            // FillAndExpand makes this label take all the width the others leave, which pushes the
            // indicator, spinner and chevron to the right edge.
            var textLabel = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            textLabel.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            // Like the start icon, the indicator has no IsVisible binding, so its 20-unit slot
            // stays in the row when IndicatorIcon is null.
            var indicatorImage = new Xamarin.Forms.Image { WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };
            indicatorImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(IndicatorIcon), source: this));

            // IsRunning is fixed to true, so showing and hiding rest only on IsLoading. The
            // chevron's visibility is bound only to NavigationIconIsVisible, so while loading both
            // appear unless the caller also turns the chevron off.
            var spinner = new ActivityIndicator { IsRunning = true, WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };
            spinner.SetBinding(IsVisibleProperty, new Binding(nameof(IsLoading), source: this));
            spinner.SetBinding(ActivityIndicator.ColorProperty, new Binding(nameof(SpinnerColor), source: this));

            // The 8 by 13 request keeps the chevron a small fixed-size glyph whatever the size of
            // the source image.
            var navigationImage = new Xamarin.Forms.Image { WidthRequest = 8, HeightRequest = 13, VerticalOptions = LayoutOptions.Center };
            navigationImage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(NavigationIcon), source: this));
            navigationImage.SetBinding(IsVisibleProperty, new Binding(nameof(NavigationIconIsVisible), source: this));

            // The order of Children is the left-to-right order. Example: with all six children
            // visible, the 16 padding on each side, the fixed widths 24, 20, 20 and 8, and five
            // gaps of 12 add up to 164 units; the icon text and main text share the rest.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16, 0),
                Spacing = 12,
                Children = { iconImage, iconText, textLabel, indicatorImage, spinner, navigationImage }
            };
        }

        /// <summary>
        /// These wrappers only call GetValue and SetValue, so code, styles and bindings all write
        /// the same stored value that the constructor's bindings listen to.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource ImageIcon
        {
            get => (ImageSource)GetValue(ImageIconProperty);
            set => SetValue(ImageIconProperty, value);
        }

        public string ImageIconText
        {
            get => (string)GetValue(ImageIconTextProperty);
            set => SetValue(ImageIconTextProperty, value);
        }

        public ImageSource IndicatorIcon
        {
            get => (ImageSource)GetValue(IndicatorIconProperty);
            set => SetValue(IndicatorIconProperty, value);
        }

        public ImageSource NavigationIcon
        {
            get => (ImageSource)GetValue(NavigationIconProperty);
            set => SetValue(NavigationIconProperty, value);
        }

        public bool NavigationIconIsVisible
        {
            get => (bool)GetValue(NavigationIconIsVisibleProperty);
            set => SetValue(NavigationIconIsVisibleProperty, value);
        }

        public bool NavigationIconAdjustsWhenPressed
        {
            get => (bool)GetValue(NavigationIconAdjustsWhenPressedProperty);
            set => SetValue(NavigationIconAdjustsWhenPressedProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public bool IsLoadingWithImageIcon
        {
            get => (bool)GetValue(IsLoadingWithImageIconProperty);
            set => SetValue(IsLoadingWithImageIconProperty, value);
        }

        public bool IsLoadingWithImageIconText
        {
            get => (bool)GetValue(IsLoadingWithImageIconTextProperty);
            set => SetValue(IsLoadingWithImageIconTextProperty, value);
        }

        public Color LoadingColor
        {
            get => (Color)GetValue(LoadingColorProperty);
            set => SetValue(LoadingColorProperty, value);
        }

        public Color LoadingBackgroundColor
        {
            get => (Color)GetValue(LoadingBackgroundColorProperty);
            set => SetValue(LoadingBackgroundColorProperty, value);
        }

        public Color LoadingBorderColor
        {
            get => (Color)GetValue(LoadingBorderColorProperty);
            set => SetValue(LoadingBorderColorProperty, value);
        }

        public Color SpinnerColor
        {
            get => (Color)GetValue(SpinnerColorProperty);
            set => SetValue(SpinnerColorProperty, value);
        }

        public bool Shadow
        {
            get => (bool)GetValue(ShadowProperty);
            set => SetValue(ShadowProperty, value);
        }
    }
}
