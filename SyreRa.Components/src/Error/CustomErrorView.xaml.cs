/*
 * Defines an error panel whose image, header text, detail text, action name and action command are
 * bindable properties, so a page can fill them through data binding. Each property reads or writes
 * its backing BindableProperty. The layout itself comes from the compiled XAML loaded in the
 * constructor.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Error
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomErrorView : ContentView
    {
        /// <summary>
        /// Every property starts as null and binds two-way by default, so a binding that names no
        /// mode also passes changes made here back to its source.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(RowDisplays.DefaultTwoRowDisplay), null, BindingMode.TwoWay);
        public static readonly BindableProperty ErrorHeaderTextProperty = BindableProperty.Create(nameof(ErrorHeaderText), typeof(string), typeof(RowDisplays.DefaultTwoRowDisplay), null, BindingMode.TwoWay);
        public static readonly BindableProperty ErrorDetailTextProperty = BindableProperty.Create(nameof(ErrorDetailText), typeof(string), typeof(RowDisplays.DefaultTwoRowDisplay), null, BindingMode.TwoWay);
        public static readonly BindableProperty ActionNameProperty = BindableProperty.Create(nameof(ActionName), typeof(string), typeof(RowDisplays.DefaultTwoRowDisplay), null, BindingMode.TwoWay);
        public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create(nameof(ActionCommand), typeof(ICommand), typeof(RowDisplays.DefaultTwoRowDisplay), null, BindingMode.TwoWay);

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        public string ActionName
        {
            get { return (string)GetValue(ActionNameProperty); }
            set { SetValue(ActionNameProperty, value); }
        }

        public string ErrorHeaderText
        {
            get { return (string)GetValue(ErrorHeaderTextProperty); }
            set { SetValue(ErrorHeaderTextProperty, value); }
        }

        public string ErrorDetailText
        {
            get { return (string)GetValue(ErrorDetailTextProperty); }
            set { SetValue(ErrorDetailTextProperty, value); }
        }

        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set
            {
                SetValue(ImageSourceProperty, value);
                // This raises PropertyChanged for ImageSource once more after SetValue. Bindings
                // write through ImageSourceProperty and skip this setter, so only assignments made
                // in code trigger it.
                OnPropertyChanged();
            }
        }

        public CustomErrorView()
        {
            // This builds the content declared in XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
