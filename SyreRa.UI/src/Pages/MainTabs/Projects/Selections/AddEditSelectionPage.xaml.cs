namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;

    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    /// <summary>
    /// Add edit selection page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditSelectionPage : BaseAppPage<IAddEditSelectionPageViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddEditSelectionPage"/> class.
        /// </summary>
        public AddEditSelectionPage()
        {
            // Loads the compiled XAML, whose root binds its BindingContext to this page's Model,
            // so the view model must be set for bindings to resolve.
            this.InitializeComponent();
        }
    }
}
