/*
 * Bindable row model for a selectable list entry, implementing INotifyPropertyChanged by hand.
 * Each notifying setter stores the value and raises PropertyChanged, even when the value is
 * unchanged. CallerMemberName supplies the name of the property that changed. DecorationText is
 * typed as object, so any value can be bound to it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyreRa.Components.DisplayModels
{
    public class SelectableItemDisplayModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int _typeId;
        public int TypeId
        {
            get => _typeId;
            set
            {
                _typeId = value;
                OnPropertyChanged();
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged();
            }
        }

        private object _decorationText;
        public object DecorationText
        {
            get => _decorationText;
            set
            {
                _decorationText = value;
                OnPropertyChanged();
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
        
        private string _groupName;
        public string GroupName
        {
            get => _groupName;
            set
            {
                _groupName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged, so bound views do not see
        /// updates.
        /// </summary>
        public bool IsEmpty { get; set; }
        
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
