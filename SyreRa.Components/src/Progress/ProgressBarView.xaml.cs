/*
 * A progress bar control whose Color and Progress bindable properties drive two box views from its
 * XAML. Changing Progress, a percentage, resizes the fill box's bounds inside an AbsoluteLayout.
 * ProgressTo animates Progress toward a clamped target and completes its task when the animation
 * ends.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.Components.Progress
{
    public partial class ProgressBarView : ContentView
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            nameof(Color),
            typeof(Color),
            typeof(ProgressBarView),
            Color.Blue,
            BindingMode.OneWay,
            propertyChanged: OnColorChanged);

        /// <summary>
        /// Progress is a percentage, not a fraction; the change handler scales it by 0.01.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
            nameof(Progress),
            typeof(double),
            typeof(ProgressBarView),
            0.0,
            BindingMode.OneWay,
            propertyChanged: OnProgressChanged);

        public ProgressBarView() => InitializeComponent();

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            // Targets at or below zero become 1e-10 and targets above 100 become 100, so -5
            // animates to a near-zero value and 150 to 100.
            value = NormalizeValue(value);
            var tcs = new TaskCompletionSource<bool>();
            // The "Progress" animation steps every 16 ms from the current value to the target; its
            // finish flag becomes the task's result.
            this.Animate("Progress", d => Progress = d, Progress, value, 16, length, easing, (d, finished) => tcs.SetResult(finished));
            return tcs.Task;
        }

        static double NormalizeValue(double value)
        {
            if (value <= 0)
            {
                return 1e-10;
            }

            if (value > 100)
            {
                return 100;
            }

            return value;
        }

        static void OnColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Changes to Color are copied onto the fill box only.
            if (bindable is not ProgressBarView progressBarView || newvalue is not Color color)
            {
                return;
            }

            progressBarView.ProgressBoxView.Color = color;
        }

        static void OnProgressChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not ProgressBarView progressBarView || newValue is not double progress)
            {
                return;
            }

            // For example, 25 gives 0.25, which becomes the fill box's width value below.
            double actual = progress * .01; // [0..1]
            // Zero or negative progress hides the fill box and leaves its bounds unchanged.
            progressBarView.ProgressBoxView.IsVisible = actual > 0;
            // Any value at or past 1 is capped to full width, so overshoot never widens the fill
            // box beyond the background.
            if(actual >= 1)
            {
                AbsoluteLayout.SetLayoutBounds(progressBarView.BackgroundBoxView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutBounds(progressBarView.ProgressBoxView, new Rectangle(0, 0, 1, 1));
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(progressBarView.BackgroundBoxView, new Rectangle(0, 0, 1, 1));
                if(progressBarView.ProgressBoxView.IsVisible)
                {
                    AbsoluteLayout.SetLayoutBounds(progressBarView.ProgressBoxView, new Rectangle(0, 0, actual, 1));
                }
            }
            // Forces a new layout pass so the changed bounds take effect.
            progressBarView.InvalidateLayout();
        }
    }
}
