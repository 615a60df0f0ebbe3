/*
 * Time entry row on the three-row default display model, with every setter routed through the base
 * SetProperty.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using System;

namespace SyreRa.UI.Entities.DisplayModels.TimeClock
{
    public class TimeEntryDisplayModel : DefaultThreeRowDisplayModel
    {
        private int _timeEntryId;
        /// <summary>
        /// A Guid identifier kept alongside the integer TimeEntryId; the two are stored
        /// independently.
        /// </summary>
        private Guid _entryGUID;
        private bool _isSynced;
        /// <summary>
        /// Nullable times: null means no start or end has been set; nothing here checks that
        /// EndTime follows StartTime.
        /// </summary>
        private DateTime? _startTime;
        private DateTime? _endTime;

        public int TimeEntryId
        {
            get => _timeEntryId;
            set => SetProperty(ref _timeEntryId, value);
        }
        public Guid EntryGUID
        {
            get => _entryGUID;
            set => SetProperty(ref _entryGUID, value);
        }
        public bool IsSynced
        {
            get => _isSynced;
            set => SetProperty(ref _isSynced, value);
        }
        public DateTime? StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value);
        }
        public DateTime? EndTime
        {
            get => _endTime;
            set => SetProperty(ref _endTime, value);
        }
    }
}
