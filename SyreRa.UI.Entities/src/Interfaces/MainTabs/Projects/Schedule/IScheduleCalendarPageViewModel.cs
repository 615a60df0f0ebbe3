/*
 * Extends the schedule base for a calendar page. It adds an agenda view toggle and flag, a
 * draft-mode flag, an initial calendar date and the Syncfusion appointment display mode.
 */
using Syncfusion.SfSchedule.XForms;
using System;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule
{
    public interface IScheduleCalendarPageViewModel : IScheduleBaseViewModel, INavigatingViewModel
    {
        /// <summary>
        /// PageTitle is also declared on IScheduleBaseViewModel; one public property on the
        /// implementing class satisfies both declarations.
        /// </summary>
        string PageTitle { get; set; }
        ICommand NavigateToScheduleList { get; }
        ICommand ShouldShowAgendaView { get; }
        bool ShowAgendaView { get; set; }
        bool IsScheduleInDraftMode { get; set; }
        DateTime InitialCalendarDateDisplay { get; set; }
        AppointmentDisplayMode DisplayMode { get; set; }
    }
}
