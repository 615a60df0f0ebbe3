/*
 * Shows purchase order details and refreshes an embedded chat display when its view model
 * broadcasts a message. The page listens for that message only while it is visible. On leaving, it
 * stops listening and clears the order title on the model. A refresh copies the latest comment,
 * the date format and the attachment command from the model onto the display, on the main thread.
 */
using SyreRa.UI.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.PurchaseOrders
{
    /// <summary>
    /// If this page is changed in anyway, confirm that the buttons and labels fit the
    /// position in the layout they are instantiated with. This has been an issue in the past.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrderDetailsPage : BaseAppPage<Entities.Interfaces.MainTabs.Projects.PurchaseOrders.IPurchaseOrderDetailsPageViewModel>
    {
        public PurchaseOrderDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Only messages sent by the concrete view model type reach this handler, and the
            // subscription is keyed to this page.
            MessagingCenter.Instance.Subscribe<Entities.PageModels.MainTabs.Projects.PurchaseOrders.PurchaseOrderDetailsPageViewModel>(
                this,
                "UpdatePurchaseOrderDetailsPageChatDisplay",
                (sender) => UpdateChatDisplay());

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Instance.Unsubscribe<Entities.PageModels.MainTabs.Projects.PurchaseOrders.PurchaseOrderDetailsPageViewModel>(
                this,
                "UpdatePurchaseOrderDetailsPageChatDisplay");

            Model.PurchaseOrderTitle = string.Empty;

            base.OnDisappearing();
        }

        private void UpdateChatDisplay()
        {
            // When no latest comment is visible, the display keeps whatever it showed before.
            if (Model.IsLatestCommentVisible)
            {
                // The display's properties are set on the main thread, whichever thread delivered
                // the message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChatDisplay.UserDateFormat = Model.UserDateFormat;
                    ChatDisplay.CommentToDisplay = Model.LatestComment;
                    ChatDisplay.CommentAttachmentSelectedCommand = Model.HandleCommentAttachmentSelected;
                });
            }
        }
    }
}
