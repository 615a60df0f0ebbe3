// Stand-in for Syncfusion.SfSchedule.XForms.CellTappedEventArgs (the day cell that was tapped).
using System;
using System.Collections.Generic;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// A tap on a day cell: the day, and the appointments that fall on it.
    /// </summary>
    public class CellTappedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Creates the arguments of a tap on the given day.
        /// </summary>
        public CellTappedEventArgs(DateTime datetime, IList<object> appointments)
        {
            Datetime = datetime;
            Appointments = appointments;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The day tapped.
        /// </summary>
        public DateTime Datetime { get; }

        /// <summary>
        /// The items of the schedule's data source that fall on the day.
        /// </summary>
        public IList<object> Appointments { get; }

        #endregion
    }
}
