/*
 * Adds an IsDeclinedOption flag to the two-row default display model; its setter stores the value
 * and then raises a change notification unconditionally.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;

namespace SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections
{
    public class SelectionBasicOptionDisplayModel : DefaultTwoRowDisplayModel
    {
        private bool _isDeclinedOption;

        public bool IsDeclinedOption
        {
            get => _isDeclinedOption;
            set
            {
                _isDeclinedOption = value;
                OnPropertyChanged(nameof(IsDeclinedOption));
            }
        }
    }
}
