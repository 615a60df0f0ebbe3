/*
 * Adds a translated "Done" button to the page toolbar when the page appears, bound to the view
 * model's UpdateTimeClockEntry command.
 */
using System.Linq;
using SyreRa.Components.MarkupExtensions;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditTimeEntryPage : BaseAppPage<IAddEditTimeEntryPageViewModel>
    {
        public AddEditTimeEntryPage()
        {
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing runs every time the page is shown, so this AutomationId check stops a
            // second Done button being added on later appearances.
            if (ToolbarItems.All(t => t.AutomationId != "saveEntryToolBarItem"))
            {
                // The insertion is queued on the main thread, so it runs after OnAppearing
                // returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Index 0 puts the button ahead of any toolbar items already present.
                    ToolbarItems.Insert(0, new ToolbarItem
                    {
                        AutomationId = "saveEntryToolBarItem",
                        Text = TranslateExtension.GetValue("Done", false, false),
                        Command = Model.UpdateTimeClockEntry,
                        Priority = 1,
                        Order = ToolbarItemOrder.Primary
                    });

                    // Requests a new measure pass so the layout accounts for the added item.
                    InvalidateMeasure();
                });
            }
        }
    }
}
