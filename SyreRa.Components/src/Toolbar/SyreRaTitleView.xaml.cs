/*
 * Declares a Xamarin.Forms view with bindable title and subtitle text, plus a flag that shifts the
 * view right on iOS by setting its left margin.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Toolbar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyreRaTitleView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SyreRaTitleView));
        public static readonly BindableProperty SubTitleProperty = BindableProperty.Create(nameof(SubTitle), typeof(string), typeof(SyreRaTitleView));
        /// <summary>
        /// Defaults to false, so SetLeftMargin runs only after a change; switching back to false
        /// keeps whatever margin was set.
        /// </summary>
        public static readonly BindableProperty AdjustLeftMarginProperty = BindableProperty.Create(nameof(AdjustLeftMargin), typeof(bool), typeof(SyreRaTitleView), false, propertyChanged: SetLeftMargin);

        public SyreRaTitleView()
        {
            InitializeComponent();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string SubTitle
        {
            get => (string)GetValue(SubTitleProperty);
            set => SetValue(SubTitleProperty, value);
        }

        public bool AdjustLeftMargin
        {
            get => (bool)GetValue(AdjustLeftMarginProperty);
            set => SetValue(AdjustLeftMarginProperty, value);
        }

        private static void SetLeftMargin(BindableObject bindable, object oldValue, object newValue)
        {
            var c = (ContentView)bindable;
            // On iOS, true gives Thickness(44,0,0,0); elsewhere it gives all zeros, replacing any
            // existing margin on every side.
            var leftMargin = Device.RuntimePlatform == "iOS" ? 44 : 0;
            if ((bool)newValue)
            {
                c.Margin = new Thickness(leftMargin,0,0,0);
            }
        }
    }
}
