/*
 * Holds one budget actual entry for display: an amount, cost type, description, reference number,
 * vendor name and a transaction date kept as text. Each property except CurrencySymbol raises
 * PropertyChanged through ObservableObject on every assignment, even when the new value equals the
 * old one, so bound views refresh each time.
 */
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects.Financials
{
    public class BudgetActualDisplayModel : ObservableObject
    {
        private decimal _amount;
        private string _costType;
        private string _description;
        private string _referenceNumber;
        private string _transactionDate;
        private string _vendorName;

        public decimal Amount
        {
            get => _amount;
            set
            {
                _amount = value;

                OnPropertyChanged(nameof(Amount));
            }
        }

        public string CostType
        {
            get => _costType;
            set
            {
                _costType = value;

                OnPropertyChanged(nameof(CostType));
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification, so a view bound to it sees a
        /// new value only when the binding reads it again.
        /// </summary>
        public string CurrencySymbol { get; set; }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;

                OnPropertyChanged(nameof(Description));
            }
        }

        public string ReferenceNumber
        {
            get => _referenceNumber;
            set
            {
                _referenceNumber = value;

                OnPropertyChanged(nameof(ReferenceNumber));
            }
        }

        public string TransactionDate
        {
            get => _transactionDate;
            set
            {
                _transactionDate = value;

                OnPropertyChanged(nameof(TransactionDate));
            }
        }

        public string VendorName
        {
            get => _vendorName;
            set
            {
                _vendorName = value;

                OnPropertyChanged(nameof(VendorName));
            }
        }

    }
}
