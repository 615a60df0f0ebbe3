/*
 * Puts keyboard focus in the decline-reason editor each time the page appears, and again whenever
 * its view model sends the focus message. The message subscription exists only while the page is
 * shown: it is added in OnAppearing and removed in OnDisappearing.
 */
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderDeclineReasonPage : BaseAppPage<IChangeOrderDeclineReasonPageViewModel>
    {
        public ChangeOrderDeclineReasonPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Only messages from ChangeOrderDeclineReasonPageViewModel with this exact name are
            // received. The unsubscribe call must use the same type and name.
            MessagingCenter.Instance.Subscribe<ChangeOrderDeclineReasonPageViewModel>(this, "FocusChangeOrderDeclineReasonTextEditor", sender => FocusDeclineReasonTextEditor());

            base.OnAppearing();
            FocusDeclineReasonTextEditor();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Without this, a hidden page would keep responding to focus messages.
            MessagingCenter.Instance.Unsubscribe<ChangeOrderDeclineReasonPageViewModel>(this, "FocusChangeOrderDeclineReasonTextEditor");
        }

        private void FocusDeclineReasonTextEditor()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The check runs on the main thread, so an editor that already has focus is not
                // reset.
                if (declineReasonEditor.IsFocused) return;

                // The await lets the UI thread keep running during the 250 ms wait, before the
                // flag is set.
                await Task.Delay(250);
                declineReasonEditor.HasInitialFocus = true;
            });
        }
    }
}
