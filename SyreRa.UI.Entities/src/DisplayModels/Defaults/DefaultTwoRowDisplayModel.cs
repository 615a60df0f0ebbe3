/*
 * Base two-row list item model that the media, amount and workspace user models extend; most
 * members are plain auto-properties, and only IsSelected and RightImageSource raise
 * PropertyChanged.
 */
using System;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultTwoRowDisplayModel : ObservableObject
    {

        #region Private Properties

        private bool _isSelected;

        private string _rightImageSource;

        #endregion Private Properties


        #region Public Properties

        public int ItemId { get; set; }

        public string PrimaryText { get; set; }

        public string SecondaryText { get; set; }

        public string ChevronText { get; set; }

        public string ItemType { get; set; }

        /// <summary>
        /// Kept as a raw int; nothing in this class maps its values to styles.
        /// </summary>
        public int SecondaryTextStyleSelector { get; set; }

        public bool IsEmpty { get; set; }

        public string EmptyPlaceHolderText { get; set; }

        public bool ShowChevron { get; set; }

        public bool IsAddButton { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            // Notifies on every assignment, even when the new value equals the old one, unlike
            // SetProperty.
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public string RightImageSource
        {
            get => _rightImageSource;
            set
            {
                _rightImageSource = value;
                OnPropertyChanged();
            }
        }

        public Guid FileGuid { get; set; }

        #endregion Public Properties
    }
}
