/*
 * Backs one row of a three-column budget grid: text in the first column, a primary and a secondary
 * decimal in each of the second and third columns, and a colour for the third column's secondary
 * value. The column properties raise PropertyChanged on every set through ObservableObject.
 * GroupKey and Id are plain auto-properties with no notification, so bound views see changes to
 * them only when they next read them.
 */
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.DisplayModels.Projects.Financials
{
    public class BudgetItemDisplayModel : ObservableObject
    {
        private string _firstColumnText;
        private decimal _secondColumnPrimaryValue;
        private decimal _secondColumnSecondaryValue;
        private decimal _thirdColumnPrimaryValue;
        private decimal _thirdColumnSecondaryValue;
        private Color _thirdColumnSecondaryColor;

        public string GroupKey { get; set; }
        public int Id { get; set; }
        public string FirstColumnText
        {
            get => _firstColumnText;
            set
            {
                _firstColumnText = value;

                OnPropertyChanged(nameof(FirstColumnText));
            }
        }

        public decimal SecondColumnPrimaryValue
        {
            get => _secondColumnPrimaryValue;
            set
            {
                _secondColumnPrimaryValue = value;

                OnPropertyChanged(nameof(SecondColumnPrimaryValue));
            }
        }

        public decimal SecondColumnSecondaryValue
        {
            get => _secondColumnSecondaryValue;
            set
            {
                _secondColumnSecondaryValue = value;

                OnPropertyChanged(nameof(SecondColumnSecondaryValue));
            }
        }

        public decimal ThirdColumnPrimaryValue
        {
            get => _thirdColumnPrimaryValue;
            set
            {
                _thirdColumnPrimaryValue = value;

                OnPropertyChanged(nameof(ThirdColumnPrimaryValue));
            }
        }

        public decimal ThirdColumnSecondaryValue
        {
            get => _thirdColumnSecondaryValue;
            set
            {
                _thirdColumnSecondaryValue = value;

                OnPropertyChanged(nameof(ThirdColumnSecondaryValue));
            }
        }

        /// <summary>
        /// Xamarin.Forms Color is a struct, so the setter stores a copy, and changing the colour
        /// shown means assigning a new value here.
        /// </summary>
        public Color ThirdColumnSecondaryColor
        {
            get => _thirdColumnSecondaryColor;
            set
            {
                _thirdColumnSecondaryColor = value;

                OnPropertyChanged(nameof(ThirdColumnSecondaryColor));
            }
        }
    }
}
