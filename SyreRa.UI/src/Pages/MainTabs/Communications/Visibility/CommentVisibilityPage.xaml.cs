/*
 * Each time the page appears, it copies the view model's user date format and selected comment
 * into its comment display control, on the UI thread.
 */
using SyreRa.Components.Layouts;
using SyreRa.Components.Chat;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentVisibilityPage : BaseAppPage<ICommentVisibilityPageViewModel>
    {
        #region Named elements

        // The elements CommentVisibilityPage.Layout.cs builds in InitializeComponent.
        private CommentVisibilityPage CommentVisibilityContentPage;
        private CommentDisplay ChatDisplay;
        private ItemsStack PartnerItemStack;

        #endregion

        public CommentVisibilityPage()
        {
            // This must run before OnAppearing, which reads ChatDisplay.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Queues the property changes to the UI thread, where view properties are updated.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The date format is assigned first, so it is already set when the comment
                // arrives.
                ChatDisplay.UserDateFormat = Model.UserDateFormat;
                ChatDisplay.CommentToDisplay = Model.SelectedComment;
            });
        }
    }
}
