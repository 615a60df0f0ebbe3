/*
 * Three-label list row model in which every property is written through SetProperty, so
 * PropertyChanged fires only when an assigned value differs from the stored one.
 */
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultThreeRowDisplayModel : ObservableObject
    {
        #region Private Members

        /// <summary>
        /// These fields are written only through SetProperty, which takes them by reference so it
        /// can compare and store in one call.
        /// </summary>
        string _chevronText;
        string _firstLabelText;
        string _secondLabelText;
        bool _showChevron;
        string _thirdLabelText;
        string _primaryImageSource;
        string _itemType;
        int _itemId;

        #endregion Private Members

        #region Public Members

        public string ChevronText
        {
            get => _chevronText;
            // SetProperty compares old and new values with the type's default equality comparer;
            // strings compare by content, so reassigning identical text stays silent.
            set => SetProperty(ref _chevronText, value);

        }

        public string FirstLabelText
        {
            get => _firstLabelText;
            set => SetProperty(ref _firstLabelText, value);

        }

        public int ItemId
        {
            get => _itemId;
            // The same rule holds for ints: setting 5 over a stored 5 raises nothing.
            set => SetProperty(ref _itemId, value);

        }

        public string ItemType
        {
            get => _itemType;
            set => SetProperty(ref _itemType, value);
        }

        public string SecondLabelText
        {
            get => _secondLabelText;
            set => SetProperty(ref _secondLabelText, value);

        }

        public bool ShowChevron
        {
            get => _showChevron;
            set => SetProperty(ref _showChevron, value);

        }

        public string ThirdLabelText
        {
            get => _thirdLabelText;
            set => SetProperty(ref _thirdLabelText, value);

        }

        public string PrimaryImageSource
        {
            get => _primaryImageSource;
            set => SetProperty(ref _primaryImageSource, value);
        }
        #endregion Public Members
    }
}
