/*
 * Grid that shows two count badges at the end of a row, a red one and a yellow one, each driven by
 * a bindable count. Each badge is a sub-grid that stacks a coloured ShapeView, a number label and
 * an overlay shape; at zero only the overlay shows. Count changes run static property-changed
 * handlers. These size the badge for one, two or three digits and switch from a circle to a
 * rectangle above nine. The red handler also sets the yellow badge's right margin so it sits
 * beside the red badge, which shares its cell.
 */
using SyreRa.Components.BoxViews;
using SyreRa.Components.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.Indicators
{
    public class Indicators : Grid
    {
        /// <summary>
        /// Each margin is a little smaller than the matching red width, so the yellow badge tucks
        /// slightly under the red one.
        /// </summary>
        const int OneDigitMargin = 17;
        const int OneDigitWidth = 20;

        const int ThreeDigitMargin = 23;
        const int ThreeDigitWidth = 32;

        const int TwoDigitMargin = 20;
        const int TwoDigitWidth = 26;

        /// <summary>
        /// Every change runs AdjustRedIndicator, which rebuilds the red badge from the new count.
        /// </summary>
        public static readonly BindableProperty RedItemCountProperty =
            BindableProperty.Create(
                "RedItemCount",
                typeof(int),
                typeof(Indicators),
                0,
                BindingMode.TwoWay,
                null,
                AdjustRedIndicator,
                null,
                null,
                null);

        public int RedItemCount
        {
            get { return (int)GetValue(RedItemCountProperty); }
            set { SetValue(RedItemCountProperty, value); }
        }

        public static readonly BindableProperty YellowItemCountProperty =
            BindableProperty.Create(
                "YellowItemCount",
                typeof(int),
                typeof(Indicators),
                0,
                BindingMode.TwoWay,
                null,
                AdjustYellowIndicator);

        public int YellowItemCount
        {
            get { return (int)GetValue(YellowItemCountProperty); }
            set { SetValue(YellowItemCountProperty, value); }
        }

        /// <summary>
        /// Created in InitializeControls and added to the layout by the constructor; the handlers
        /// update these same instances.
        /// </summary>
        public ShapeView RedIndicator { get; set; }

        public Grid RedIndicatorGrid { get; set; }

        public ShapeView RedIndicatorOverlay { get; set; }

        public Label RedIndicatorText { get; set; }

        public ShapeView YellowIndicator { get; set; }

        public Grid YellowIndicatorGrid { get; set; }

        public ShapeView YellowIndicatorOverlay { get; set; }

        public Label YellowIndicatorText { get; set; }

        public Indicators()
        {
            // Must run first, because the Children.Add calls and both handlers dereference these
            // views.
            InitializeControls();
            // Yellow goes in before red, so red draws on top where the two overlap in the single
            // cell.
            Children.Add(YellowIndicatorGrid);
            Children.Add(RedIndicatorGrid);
            // Within each badge the overlay is added last, so it sits above the shape and the
            // text.
            YellowIndicatorGrid.Children.Add(YellowIndicator);
            YellowIndicatorGrid.Children.Add(YellowIndicatorText);
            YellowIndicatorGrid.Children.Add(YellowIndicatorOverlay);
            RedIndicatorGrid.Children.Add(RedIndicator);
            RedIndicatorGrid.Children.Add(RedIndicatorText);
            RedIndicatorGrid.Children.Add(RedIndicatorOverlay);
            // The default value raises no change, so this call puts the red badge into its zero
            // state and replaces the initial yellow margin of 16 with 0.
            AdjustRedIndicator(this, 0, 0);
        }


        private static void AdjustRedIndicator(BindableObject bindable, object oldValue, object newValue)
        {
            var indicators = (Indicators)bindable;
            int count = (int)newValue;
            // Invariant culture keeps the digits plain whatever the device locale.
            indicators.RedIndicatorText.Text = count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            indicators.RedIndicatorText.IsVisible = count != 0;
            indicators.RedIndicatorOverlay.IsVisible = count == 0;
            indicators.RedIndicator.IsVisible = count != 0;
            // Example: 7 gives a 20-wide circle, 42 a 26-wide rectangle and 120 a 32-wide
            // rectangle; negative counts take the one-digit branch.
            indicators.RedIndicator.ShapeType = count < 10 ? ShapeType.Circle: ShapeType.Rectangle;
            indicators.RedIndicator.WidthRequest = count < 10 ? OneDigitWidth : (count < 100 ? TwoDigitWidth : ThreeDigitWidth);

            // The yellow grid's right margin follows the red badge's width; a red count of zero
            // removes the offset.
            if (count == 0)
            {
                indicators.YellowIndicatorGrid.Margin = new Thickness(0, 0, 0, 0);
            }
            else if (count < 10)
            {
                indicators.YellowIndicatorGrid.Margin = new Thickness(0, 0, OneDigitMargin, 0);
            }
            else if (count >= 10)
            {
                indicators.RedIndicator.CornerRadius = 50;
                indicators.YellowIndicatorGrid.Margin = count < 100 ? new Thickness(0, 0, TwoDigitMargin, 0) : new Thickness(0, 0, ThreeDigitMargin, 0);
            }
            // Inverting ToggleRedraw makes the property change on every call, whatever its
            // previous value.
            indicators.RedIndicator.ToggleRedraw = !indicators.RedIndicator.ToggleRedraw;
        }

        /// <summary>
        /// Mirrors AdjustRedIndicator but sets no margin, because only the yellow badge is offset.
        /// </summary>
        private static void AdjustYellowIndicator(BindableObject bindable, object oldValue, object newValue)
        {
            var indicators = (Indicators)bindable;
            int count = (int)newValue;
            indicators.YellowIndicatorText.Text = count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            indicators.YellowIndicatorText.IsVisible = count != 0;
            indicators.YellowIndicator.IsVisible = count != 0;
            indicators.YellowIndicatorOverlay.IsVisible = count == 0;
            indicators.YellowIndicator.ShapeType = count < 10 ? ShapeType.Circle : ShapeType.Rectangle;
            indicators.YellowIndicator.WidthRequest = count < 10 ? OneDigitWidth : (count < 100 ? TwoDigitWidth : ThreeDigitWidth);

            if (count >= 10)
            {
                indicators.YellowIndicator.CornerRadius = 50;
            }
            indicators.YellowIndicator.ToggleRedraw = !indicators.YellowIndicator.ToggleRedraw;
        }

        private void InitializeControls()
        {
            HeightRequest = 30;

            // The right margin of 16 here is replaced by the constructor's call to
            // AdjustRedIndicator.
            YellowIndicatorGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 16, 0)
            };

            RedIndicatorGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            // Styles and colours are looked up by key in Application.Current.Resources, so those
            // keys must exist before this control is built, or the lookup throws.
            YellowIndicatorText = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["YellowIndicatorTextStyle"],
                IsVisible = false
            };

            RedIndicatorText = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["RedIndicatorTextStyle"],
                IsVisible = false
            };

            RedIndicator = new ShapeView
            {
                Color = (Color)Xamarin.Forms.Application.Current.Resources["Red100"],
                StrokeColor = (Color)Xamarin.Forms.Application.Current.Resources["Red100"],
                ShapeType = ShapeType.Circle,
                IsVisible = false,
                WidthRequest = 20,
                HeightRequest = 20
            };

            YellowIndicator = new ShapeView
            {
                Color = (Color)Xamarin.Forms.Application.Current.Resources["Orange100"],
                StrokeColor = (Color)Xamarin.Forms.Application.Current.Resources["Orange100"],
                ShapeType = ShapeType.Circle,
                IsVisible = false,
                WidthRequest = 20,
                HeightRequest = 20
            };

            // Overlays get no colour here; they are the only visible part of a badge whose count
            // is zero.
            RedIndicatorOverlay = new ShapeView
            {
                IsVisible = true,
                WidthRequest = 20,
                HeightRequest = 20,
                ShapeType = ShapeType.Circle
            };

            YellowIndicatorOverlay = new ShapeView
            {
                IsVisible = true,
                WidthRequest = 20,
                HeightRequest = 20,
                ShapeType = ShapeType.Circle
            };
        }
    }
}
