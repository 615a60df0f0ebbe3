using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// A menu of filter choices: one entry per item of DataSource, the chosen one's position in
    /// SelectedIndex.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuFilterContentView : ContentView
    {
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(
            nameof(DataSource), typeof(IList), typeof(MenuFilterContentView));

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(MenuFilterContentView), -1, BindingMode.TwoWay);

        public MenuFilterContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the choices of the menu.
        /// </summary>
        public IList DataSource
        {
            get => (IList)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the position of the chosen entry; -1 when none is chosen.
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }
    }
}
