/*
 * Shows one row of progress: setting ProgressPercentage runs a static callback that passes the raw
 * value to a progress bar and either shows it as percentage text or collapses that text's width.
 * FirstLabelDisplay and ThirdLabelDisplay are two-way string properties that this class stores
 * without reacting to changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.Progress;
using System;
using Xamarin.Forms.Internals;

namespace SyreRa.Components.RowDisplays
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultOneRowProgressDisplay : ContentView
    {
        public static readonly BindableProperty FirstLabelDisplayProperty =
            BindableProperty.Create(nameof(FirstLabelDisplay), typeof(string),
                typeof(DefaultOneRowProgressDisplay), null, BindingMode.TwoWay);

        public string FirstLabelDisplay
        {
            get => (string)GetValue(FirstLabelDisplayProperty);
            set => SetValue(FirstLabelDisplayProperty, value);
        }

        public static readonly BindableProperty ThirdLabelDisplayProperty =
            BindableProperty.Create(nameof(ThirdLabelDisplay), typeof(string),
                typeof(DefaultOneRowProgressDisplay), null, BindingMode.TwoWay);

        public string ThirdLabelDisplay
        {
            get => (string)GetValue(ThirdLabelDisplayProperty);
            set => SetValue(ThirdLabelDisplayProperty, value);
        }

        /// <summary>
        /// Registers OnProgressPercentageChanged as the change callback, so every new value passes
        /// through it; the default is 0.
        /// </summary>
        public static readonly BindableProperty ProgressPercentageProperty =
            BindableProperty.Create(nameof(ProgressPercentage), typeof(double),
                typeof(DefaultOneRowProgressDisplay), default(double),
                BindingMode.TwoWay, null, OnProgressPercentageChanged,
                null, null);

        public double ProgressPercentage
        {
            get => (double)GetValue(ProgressPercentageProperty);
            set => SetValue(ProgressPercentageProperty, value);
        }

        static void OnProgressPercentageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as DefaultOneRowProgressDisplay;
            if (control == null || !(newValue is double))
                return;

            double progressValue = (double)newValue;

            control.ProgressBarDisplay.Progress = progressValue;

            // Only values above 0 and up to 100 show the text. For example, 45 gives "45%" at
            // width 100, while 0, -5 or 150 set the width to 0, which hides the text but keeps its
            // old contents.
            if (progressValue > 0 && progressValue <= 100)
            {
                // Reading the property gives the same number as newValue, because the callback
                // runs after the value is stored.
                control.SecondTextDisplay.Text = $"{control.ProgressPercentage}%";
                control.SecondTextDisplay.WidthRequest = 100;
            }
            else
            {
                control.SecondTextDisplay.WidthRequest = 0;
            }
        }

        public DefaultOneRowProgressDisplay()
        {
            // Creates the named ProgressBarDisplay and SecondTextDisplay elements that the change
            // callback writes to.
            InitializeComponent();
        }
    }
}
