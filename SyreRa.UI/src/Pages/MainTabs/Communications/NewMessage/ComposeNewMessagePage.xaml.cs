/*
 * Sizes the message editor to fill the width the bottom row leaves free, and keeps a mention-user
 * popup in step with the view model. On each size change it subtracts, on the main thread, the
 * widths, margins and paddings of the surrounding layout, camera button, both editor frames and
 * send-button grid from the page width. When mentioning is in progress it sizes the popup from the
 * mention list count, shows it and slides it in. Otherwise it slides the popup back, hides it and
 * refocuses the editor. Appearing and disappearing add and clear the editor's event subscriptions
 * and manage the message text through a model flag.
 */
using SyreRa.Components.DataEntry;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.NewMessage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposeNewMessagePage : ScrollableListContentPage<IComposeNewMessagePageViewModel>
    {
        #region Named elements

        // The elements ComposeNewMessagePage.Layout.cs builds in InitializeComponent and this page uses.
        private ComposeNewMessagePage ComposeNewMessageContentPage;
        private StackLayout InputZone;
        private ListView MentionUserListView;
        private Frame MentionUsersFrame;
        private StackLayout BottomStackLayout;
        private Button CameraButton;
        private ChatEditor MessageEditor;
        private Button SendButton;
        private Grid SendButtonGrid;
        private Frame InnerEditorFrame;
        private Frame OuterEditorFrame;

        #endregion

        /// <summary>
        /// Constructor for the <see cref="ComposeNewMessagePage"/> class.
        /// </summary>
        public ComposeNewMessagePage() : base()
        {
            InitializeComponent();

            // The handler casts its sender to this page type, which holds because it is only
            // attached to this instance here.
            SizeChanged += ComposeNewMessagePage_SizeChanged;

            // Model must already be set by the base constructor, since it is read right after
            // InitializeComponent.
            Model.PropertyChanged += Model_PropertyChanged;
        }

        private void ComposeNewMessagePage_SizeChanged(object sender, EventArgs e)
        {
            ComposeNewMessagePage page = (ComposeNewMessagePage)sender;

            Device.BeginInvokeOnMainThread(() =>
            {
                // Example: page width 400, stack offsets 20, camera button 40 plus 8 margin,
                // frames 10 each, send grid 52 gives 400 - 20 - 48 - 10 - 10 - 52 = 260.
                page.MessageEditor.WidthRequest = page.Width -
                GetStackLayoutHorizontalOffset(page.BottomStackLayout) -
                GetButtonWidthAndOffset(page.CameraButton) -
                GetFrameHorizontalOffset(page.OuterEditorFrame) -
                GetFrameHorizontalOffset(page.InnerEditorFrame) -
                GetGridWidthAndOffset(page.SendButtonGrid);
            });
        }

        private static double GetStackLayoutHorizontalOffset(StackLayout stackLayout)
            => stackLayout.Margin.Left + stackLayout.Margin.Right + stackLayout.Padding.Left + stackLayout.Padding.Right;

        private static double GetButtonWidthAndOffset(Button button)
            => button.Width + button.Margin.Left + button.Margin.Right;

        private static double GetGridWidthAndOffset(Grid grid)
            => grid.Width + grid.Margin.Left + grid.Margin.Right + grid.Padding.Left + grid.Padding.Right;

        private static double GetFrameHorizontalOffset(Frame frame)
            => frame.Margin.Left + frame.Margin.Right + frame.Padding.Left + frame.Padding.Right;

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Only changes to these two properties affect the popup; all others are ignored.
                if (e.PropertyName != nameof(Model.IsMentioningInProgress)
                    && e.PropertyName != nameof(Model.MessageText)) return;

                if (e.PropertyName == nameof(Model.MessageText))
                {
                    if (Model.IsMentioningInProgress) { SetMentionUserHeight(); }
                }

                if (Model.IsMentioningInProgress)
                {
                    SetMentionUserHeight();

                    MentionUsersFrame.IsVisible = true;

                    // Slides the popup to the list view's position over 200 ms.
                    MentionUsersFrame.TranslateTo(MentionUserListView.X, MentionUserListView.Y, 200, Easing.SpringIn);
                }
                else
                {
                    // Slides the popup back to vertical offset 0 over 450 ms.
                    MentionUsersFrame.TranslateTo(MentionUserListView.X, 0, 450, Easing.SpringOut);

                    MentionUsersFrame.IsVisible = false;

                    MessageEditor.Focus();
                }
            });
        }

        private void SetMentionUserHeight()
        {
            // Each row counts as 60 units plus 2 extra, capped at four rows: 7 users give 242 and
            // 2 users give 122. With 0 users the height is left as it was.
            if (Model.MentionUsers.Count >= 4)
            {
                MentionUsersFrame.HeightRequest = 242; // 60 * 4 + 2
                return;
            }

            if (Model.MentionUsers.Count >= 1 && Model.MentionUsers.Count < 4)
            {
                MentionUsersFrame.HeightRequest = (Model.MentionUsers.Count * 60) + 2;
            }
        }

        /// <summary>
        /// Executes OnAppearing event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Editor events are attached only while the page is on screen and detached again in
            // OnDisappearing.
            MessageEditor.SubscribeToEvents();

            // Resetting the flag here means the next disappearance clears the text unless the flag
            // is set again before then.
            Model.BlockExecutingAppearingCommand = false;
        }

        /// <summary>
        /// Executes OnDisappearing event.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessageEditor.ClearSubscribedEvents();

            // While the flag is set, the typed text is kept when the page hides; otherwise it is
            // reset to empty.
            if (!Model.BlockExecutingAppearingCommand)
            {
                Model.MessageText = string.Empty;
            }
        }
    }
}
