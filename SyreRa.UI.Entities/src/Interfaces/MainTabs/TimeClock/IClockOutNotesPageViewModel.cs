/*
 * Holds project, activity and entry type texts, an editable notes text and a SaveNotes command.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock
{
    public interface IClockOutNotesPageViewModel : INavigatingViewModel
    {
        ICommand SaveNotes { get; }
        string ProjectName { get; set; }
        string Activity { get; set; }
        string EntryType { get; set; }
        string NotesText { get; set; }
    }
}
