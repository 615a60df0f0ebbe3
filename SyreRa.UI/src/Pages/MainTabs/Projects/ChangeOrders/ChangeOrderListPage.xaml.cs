/*
 * Shows the change order list for its view model, rebuilding the navigation title view each time
 * the page appears and, when it disappears, clearing the toolbar icon, disabling search and
 * cancelling any search that is in progress.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.Toolbar;
using SyreRa.Components.Search;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderListPage : BaseAppPage<IChangeOrderListPageViewModel>
    {
        public ChangeOrderListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Built anew on every appearance, so the title, subtitle and margin flag follow the
            // model's current values.
            var titleView = new SyreRaTitleView
            {
                Title = Model.PageTitle,
                SubTitle = Model.PageSubTitle,
                AdjustLeftMargin = Model.CanUsersAddEditChangeOrders
            };
            NavigationPage.SetTitleView(this, titleView);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Cleared on exit so no toolbar icon or search stays enabled while the page is hidden.
            Model.CreateChangeOrderToolbarIconSource = string.Empty;
            Model.CanPerformSearch = false;
            // A null text is also unequal to the empty string, so it runs the cancel command too.
            if(Model.SearchBarText != string.Empty)
            {
                Model.CancelSearch.CanExecute(null);
                Model.CancelSearch.Execute(null);
            }
        }
    }
}
