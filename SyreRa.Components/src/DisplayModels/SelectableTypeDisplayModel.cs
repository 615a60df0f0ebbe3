/*
 * Pairs a value of any type T with a selection flag for binding. Only IsSelected raises
 * PropertyChanged; Type is a plain auto-property that bound views will not see change.
 */
using MvvmHelpers;

namespace SyreRa.Components.DisplayModels
{
    public class SelectableTypeDisplayModel<T> : ObservableObject
    {
        public SelectableTypeDisplayModel(T type, bool isSelected)
        {
            Type = type;
            IsSelected = isSelected;
        }

        private bool _isSelected;
        public T Type { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
