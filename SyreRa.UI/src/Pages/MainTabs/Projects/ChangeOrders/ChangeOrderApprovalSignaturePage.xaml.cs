/*
 * Shows the change-order approval signature page and sends "lockToLandscape" through
 * MessagingCenter when it appears and "preventLandscape" when it disappears.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderApprovalSignaturePage : BaseAppPage<IChangeOrderApprovalSignaturePageViewModel>
    {
        public ChangeOrderApprovalSignaturePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Sent before base.OnAppearing, so the orientation message goes out ahead of the base
            // page's appearing logic.
            MessagingCenter.Instance.Send(this, "lockToLandscape");
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sent after base.OnDisappearing, the reverse of the appearing order.
            MessagingCenter.Instance.Send(this, "preventLandscape");
        }
    }
}
