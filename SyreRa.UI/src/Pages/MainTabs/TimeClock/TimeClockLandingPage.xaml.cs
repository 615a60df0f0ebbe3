/*
 * Hosts the time clock tabs and keeps the toolbar and the entries list in step with app messages.
 * The constructor subscribes to a bool message that shows or hides an add-entry toolbar button,
 * and passes the page's Navigation to the resolved view model. Each appearance runs the model's
 * Load command and subscribes the entries view model to the queue-finished message, which triggers
 * a refresh; disappearing removes that subscription again.
 */
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.PageModels.MainTabs.TimeClock;
using SyreRa.UI.Pages.Shared;
using System;
using System.Linq;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeClockLandingPage : TabbedContentPage, IBaseAppView<ITimeClockLandingPageViewModel>
    {
        public TimeClockLandingPage()
        {
            InitializeComponent();

            // Only messages sent by a NewTimeClockViewModel with a bool payload reach this
            // handler: true adds the button, false removes it.
            MessagingCenter.Instance.Subscribe<NewTimeClockViewModel, bool>(this, "AddingManualEntryAllowed", (s,e) => { UpdateToolBarItems(e); }, null);
            Model.Navigation = Navigation;
        }

        /// <summary>
        /// Resolved from the container on each access, not kept in a field.
        /// </summary>
        public ITimeClockLandingPageViewModel Model { get => Container.Resolve<ITimeClockLandingPageViewModel>(); }

        public void DisposePage()
        {
            // Do nothing.  This view does not require disposal.
        }

        object IBaseAppView.Model => Model;

        private void UpdateToolBarItems(bool canAddManualEntry)
        {
            // Toolbar changes are marshalled to the main thread, since the message can be sent
            // from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!canAddManualEntry)
                {
                    // RemoveAt(0) relies on the button staying at index 0, where it is inserted
                    // below; the Any check stops another item being removed when the button is
                    // absent.
                    if (ToolbarItems.Any(i => i.AutomationId == "addTimeEntryToolbarItem")) ToolbarItems.RemoveAt(0);
                }
                else
                {
                    // The All check keeps repeated true messages from adding a second button.
                    if (ToolbarItems.All(t => t.AutomationId != "addTimeEntryToolbarItem")) 
                        ToolbarItems.Insert(0, new ToolbarItem() 
                                                { 
                                                    AutomationId = "addTimeEntryToolbarItem",
                                                    Command = Model.AddNewTimeEntry, 
                                                    IconImageSource = "Add.png", 
                                                    Priority = 1, 
                                                    Order = ToolbarItemOrder.Primary 
                                                });

                    InvalidateMeasure();
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // If Model or its Load command is null, nothing runs.
            Model?.Load?.Execute(null);

            SubscribeToQueueMessagingService();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnsubscribeFromQueueMessagingService();
        }
        private void SubscribeToQueueMessagingService()
        {
            var timeEntriesModel = Container.Resolve<ITimeClockEntriesViewModel>();
            MessagingCenter.Instance.Subscribe<object>(timeEntriesModel,
                "TimeClockQueueMessageServiceFinishedProcessing",
                (x) =>
                {
                    // The message is ignored whenever the refresh command reports it cannot
                    // execute.
                    if (timeEntriesModel.RefreshData.CanExecute(null))
                        timeEntriesModel.RefreshData.Execute(null);
                });
        }

        private void UnsubscribeFromQueueMessagingService()
        {
            // The unsubscribe matches the earlier subscription only if this resolve returns the
            // same instance used as the subscriber.
            var vm = Container.Resolve<ITimeClockEntriesViewModel>();
            MessagingCenter.Instance.Unsubscribe<object>(vm,
                "TimeClockQueueMessageServiceFinishedProcessing");
        }
    }
}
