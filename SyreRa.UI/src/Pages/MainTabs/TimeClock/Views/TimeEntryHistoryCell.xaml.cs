/*
 * Shows one time-entry history record by copying the display model's four strings into named text
 * elements once, so later changes to the model do not update the view.
 */
using SyreRa.UI.Entities.DisplayModels.TimeClock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeEntryHistoryCell : ContentView
    {
        public TimeEntryHistoryCell(TimeEntryHistoryDisplayModel h)
        {
            // This must run before the assignments below, because it creates the named elements
            // from the XAML.
            InitializeComponent();
            ChangesMadeByText.Text = h.ChangeMadeBy;
            ChangesText.Text = h.Changes;
            ReasonText.Text = h.Reason;
            TimeStampText.Text = h.TimeStamp;
        }
    }
}
