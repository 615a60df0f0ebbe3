/*
 * Keeps a conversation thread page's visible state in step with its view model, which the page
 * reaches through Model. The constructor subscribes to the comment groups, the page size and the
 * model's property changes. The appearing and disappearing overrides add and remove messaging
 * subscriptions as matched pairs. Every UI change runs through Device.BeginInvokeOnMainThread,
 * because model events may arrive off the UI thread. BlockExecutingAppearingCommand is shared
 * state: while true, resizing of the editor and the reset on disappearing are both skipped.
 */
using SyreRa.Components.DataEntry;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.PageModels.MainTabs.Communications;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grouping = MvvmHelpers.Grouping<System.DateTime, SyreRa.Core.Entities.Responses.Comments.Comment>;

namespace SyreRa.UI.Pages.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationThreadPage : ScrollableListContentPage<IConversationThreadPageViewModel>
    {
        public ConversationThreadPage()
        {
            InitializeComponent();

            // Model must already be set at this point, because its events are subscribed right
            // after InitializeComponent.
            Model.Comments.CollectionChanged += Comments_CollectionChanged;
            SizeChanged += ConversationThreadPage_SizeChanged;

            Model.PropertyChanged += Model_PropertyChanged;

        }

        private void Comments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // On iOS the list is rebound only after loading finishes. On other platforms every
                // change to the collection rebinds it.
                if (Model.LoadCompleted || Device.RuntimePlatform != Device.iOS)
                {
                    // Setting the source to null and then back to the same collection makes the
                    // list rebuild itself from the whole grouped collection.
                    CommentsListView.ItemsSource = null;
                    CommentsListView.ItemsSource = Model.Comments;
                }
            });
        }

        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // This subscription exists only on iOS, and OnDisappearing removes it only on iOS,
                // so the two stay matched.
                MessagingCenter.Instance.Subscribe<ConversationThreadPageViewModel>(this, "ScrollToBottom", (s) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            var all_groups = this.Model.Comments;

                            if (all_groups.Count > 1)
                            {
                                // Targets the last comment of the second-to-last group. For
                                // example, with 3 groups where group 1 holds 5 comments, this
                                // calls ScrollToComment(4, 1). With fewer than 2 groups nothing
                                // scrolls.
                                var last_comment_index = all_groups[all_groups.Count - 2].Count - 1;

                                CommentsListView.ScrollToComment(last_comment_index, all_groups.Count - 2);
                            }
                        }
                    });
                });
            }

            base.OnAppearing();

            MessagingCenter.Instance.Subscribe<ConversationThreadPageViewModel>(this, "UpdateConversationThreadPageToolbarItems", (s) =>
            {
                UpdateToolbarItems();
            });

            MessageEditor.SubscribeToEvents();
            // Clearing the flag turns resizing and the reset on disappearing back on for this
            // visit.
            Model.BlockExecutingAppearingCommand = false;

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessageEditor.ClearSubscribedEvents();

            // While the flag is true, the reset command and the clearing of the draft text are
            // both skipped, so the current state survives.
            if (!Model.BlockExecutingAppearingCommand)
            {
                if (Model.ResetUI.CanExecute(null)) Model.ResetUI.Execute(null);
                Model.MessageText = string.Empty;
            }

            MessagingCenter.Instance.Unsubscribe<ConversationThreadPageViewModel>(this, "UpdateConversationThreadPageToolbarItems");

            if (Device.RuntimePlatform != Device.iOS) return;

            MessagingCenter.Instance.Unsubscribe<ConversationThreadPageViewModel>(this, "ScrollToBottom");
        }

        private void UpdateToolbarItems()
        {
            // The toolbar is cleared and then refilled on the main thread, so it ends up with at
            // most one notification item. If that item is not visible, the toolbar is left empty.
            List<ToolbarItem> toolBarItemsToAdd = new List<ToolbarItem>();

            Device.BeginInvokeOnMainThread(() =>
            {
                ToolbarItems.Clear();

                if (Model.IsNotificationToolbarItemVisible)
                {
                    // Both branches bind the same toggle command and automation id and differ only
                    // in the icon.
                    if (Model.IsNotificationToolbarItemEnabled)
                    {
                        toolBarItemsToAdd.Add(new ToolbarItem
                        {
                            Priority = 0,
                            Order = ToolbarItemOrder.Primary,
                            IconImageSource = "NotificationsOn.png",
                            Command = Model.ToggleNotification,
                            AutomationId = "notificationsSettingsToolbarItem"
                        });
                    }
                    else
                    {
                        toolBarItemsToAdd.Add(new ToolbarItem
                        {
                            Priority = 0,
                            Order = ToolbarItemOrder.Primary,
                            IconImageSource = "NotificationsOff.png",
                            Command = Model.ToggleNotification,
                            AutomationId = "notificationsSettingsToolbarItem"
                        });
                    }
                }
                    
                ToolbarItems.AddRange(toolBarItemsToAdd);
            });
        }

        private void ConversationThreadPage_SizeChanged(object sender, EventArgs e)
        {
            // The sender is cast to this page type, so this handler must only be attached to a
            // ConversationThreadPage.
            if (Model.BlockExecutingAppearingCommand) return;

            ConversationThreadPage page = (ConversationThreadPage)sender;

            Device.BeginInvokeOnMainThread(() =>
            {
                // The editor takes the page width minus the space used by its neighbours. For
                // example, page 400, stack layout insets 10, camera button 40 plus margins 10,
                // frame insets 8 and 4, and send grid 44 give 400-10-50-8-4-44 = 284.
                page.MessageEditor.WidthRequest = page.Width 
                    - GetStackLayoutHorizontalOffset(page.BottomStackLayout) 
                    - GetButtonWidthAndOffset(page.CameraButton)
                    - GetFrameHorizontalOffset(page.OuterEditorFrame)
                    - GetFrameHorizontalOffset(page.InnerEditorFrame)
                    - GetGridWidthAndOffset(page.SendButtonGrid);
            });
            
        }

        private static double GetStackLayoutHorizontalOffset(StackLayout stackLayout)
        {
            return stackLayout.Margin.Left + stackLayout.Margin.Right + stackLayout.Padding.Left + stackLayout.Padding.Right;
        }

        /// <summary>
        /// Uses the button's laid-out Width, so the result depends on layout having already run.
        /// </summary>
        private static double GetButtonWidthAndOffset(Button button)
        {
            return button.Width + button.Margin.Left + button.Margin.Right;
        }

        private static double GetGridWidthAndOffset(Grid grid)
        {
            return grid.Width + grid.Margin.Left + grid.Margin.Right + grid.Padding.Left + grid.Padding.Right;
        }

        /// <summary>
        /// Adds left and right margin and left and right padding, but not the frame's own width.
        /// </summary>
        private static double GetFrameHorizontalOffset(Frame frame)
        {
            return frame.Margin.Left + frame.Margin.Right + frame.Padding.Left + frame.Padding.Right;
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Only mention-state and message-text changes reach the logic below; every other
                // property change is ignored.
                if (e.PropertyName != nameof(IMessageBaseViewModel.IsMentioningInProgress) &&
                    e.PropertyName != nameof(IMessageBaseViewModel.MessageText)) return;

                if (e.PropertyName == nameof(IMessageBaseViewModel.MessageText))
                {
                    if (Model.IsMentioningInProgress)
                    {
                        SetMentionUserHeight();
                    }
                }

                if (Model.IsMentioningInProgress)
                {
                    SetMentionUserHeight();
                    MentionUsersFrame.IsVisible = true;
                    // TranslateTo is not awaited, so the 200 ms animation runs after the frame has
                    // already become visible.
                    MentionUsersFrame.TranslateTo(MentionUserListView.X, MentionUserListView.Y, 200, Easing.SpringIn);
                }
                else
                {
                    // The 450 ms slide also runs unawaited, so IsVisible becomes false at once,
                    // before the slide finishes, and focus returns to the editor.
                    MentionUsersFrame.TranslateTo(MentionUserListView.X, 0, 450, Easing.SpringOut);
                    MentionUsersFrame.IsVisible = false;
                    MessageEditor.Focus();
                }
            });         
        }

        private void SetMentionUserHeight()
        {
            // Each user row takes 60 plus 2 extra, capped at four rows. For example, 3 users give
            // 182 and 4 or more give 242. With no users the height stays unchanged.
            if (Model.MentionUsers.Count >= 4)
            {
                MentionUsersFrame.HeightRequest = 242;
            }
            else if (Model.MentionUsers.Count >= 1)
            {
                MentionUsersFrame.HeightRequest = Model.MentionUsers.Count * 60 + 2;
            }
        }
    }
}
