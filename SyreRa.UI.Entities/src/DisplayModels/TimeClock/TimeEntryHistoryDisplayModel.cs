/*
 * One history line for a time entry, held as four preformatted strings on an MvvmHelpers
 * ObservableObject; each setter stores its value and then notifies, even for an unchanged value.
 */
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.TimeClock
{
    public class TimeEntryHistoryDisplayModel : ObservableObject
    {
        private string _timeStamp;
        private string _changesMadeBy;
        private string _reason;
        private string _changes;

        /// <summary>
        /// TimeStamp is text, not a DateTime, so any formatting happens before it is assigned.
        /// </summary>
        public string TimeStamp
        {
            get => _timeStamp;
            set
            {
                _timeStamp = value;
                OnPropertyChanged(nameof(TimeStamp));
            }
        }

        public string ChangeMadeBy
        {
            get => _changesMadeBy;
            set
            {
                _changesMadeBy = value;
                OnPropertyChanged(nameof(ChangeMadeBy));
            }
        }

        public string Reason
        {
            get => _reason;
            set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        public string Changes
        {
            get => _changes;
            set
            {
                _changes = value;
                OnPropertyChanged(nameof(Changes));
            }
        }
    }
}
