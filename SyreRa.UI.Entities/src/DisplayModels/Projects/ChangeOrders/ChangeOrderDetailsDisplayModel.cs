/*
 * Display and edit state for one change order. Alongside private fields for labels, visibility
 * flags, amounts and dates, it holds a ChangeOrderDetails object. Setters of the editable fields
 * (the notes, name, contractor info, PayPalEmail, the three dates, the clear-choices flag and the
 * accounting link flag) also write their value into that object. Display-only properties such as
 * amounts, tax fields, status and label texts do not. GetChangeOrderDetailsToAddOrEdit hands back
 * that object and SetChangeOrderDetailsToAddOrEdit swaps it, so the swap has to come before the
 * property assignments that should land in it.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Responses.Projects.ChangeOrders;
using SyreRa.Core.Entities.Enums;
using MvvmHelpers;
using System;

namespace SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders
{
    public class ChangeOrderDetailsDisplayModel : ObservableObject
    {
        #region Private Members

        /// <summary>
        /// The object returned to callers for saving; mirrored setters write into whichever
        /// instance this field holds at the moment of assignment, and nothing copies values between
        /// instances when it is replaced.
        /// </summary>
        private ChangeOrderDetails _changeOrderDetails;
        /// <summary>
        /// _title backs PageTitle, _status backs StatusDisplayText, _projectTotalPriceLabelText
        /// backs TotalPriceLabelText and _lineItemList backs ChangeOrderLineItemList; the other
        /// fields match their property names.
        /// </summary>
        private string _title;
        private string _createdDateString;
        private string _introNotes;
        private string _closingNotes;
        private string _priorCompletionDateString;
        private string _newCompletionDateString;
        private string _memoNotes;
        private string _termsNotes;
        private string _effectOnCompletionNotes;
        private string _status;
        private string _contractDateString;
        private string _name;
        private string _projectBasePriceLabelText;
        private string _projectTotalPriceLabelText;
        private string _totalFromCurrentChangeOrderLabelText;
        private string _viewNotificationsLabelText;
        private string _projectCurrency;
        private string _changeOrderTotalsHeader;
        private string _otherApprovedChangeOrdersText;
        private string _taxName;
        private string _contractorOtherInfo;
        private string _extraChargeDescription;
        private string _payPalEmail;
        private string _otherApprovedChangeOrderNames;
        private string _clearChoicesWhenCODeclinedHeaderText;
        private string _linkToAccountingSystemHeaderText;
        private string _taxRowSecondaryText;
        private bool _isMemoNotesVisible;
        private bool _isSubtotalRowVisible;
        private bool _isOtherApprovedChangeOrdersRowVisible;
        private bool _isProjectBasePriceVisible;
        private bool _hasNotificationRecipients;
        private bool _areNotificationRecipientsVisible;
        private bool _clearChoicesWhenCODeclined;
        private bool _canLinkCOToAccountingSystem;
        private bool _isCOLinkedToAccountingSystem;
        private bool _isChangeOrderDetailsVisible;
        private decimal _changeOrderTotalAmount;
        private decimal _changeOrderSubtotalAmount;
        private decimal _otherApprovedChangeOrderAmount;
        private decimal _projectBasePrice;
        private decimal _totalAmountIncludingOtherApprovedChangeOrders;
        private decimal _taxAmount;
        private decimal _extraChargeAmount;
        private decimal _taxRate;
        /// <summary>
        /// Nullable in this model; the date setters turn null into GlobalAppConstants.MinDateValue
        /// when writing to the details object, so clearing a date here stores MinDateValue there
        /// rather than null.
        /// </summary>
        private DateTime? _priorCompletionDate;
        private DateTime? _newCompletionDate;
        private DateTime? _contractDate;
        private ChangeOrderStatusType _changeOrderStatus;
        /// <summary>
        /// Null until ChangeOrderLineItemList is assigned; the constructor does not create it.
        /// </summary>
        private ObservableRangeCollection<ChangeOrderLineItemDisplayModel> _lineItemList;

        #endregion Private Members

        public ChangeOrderDetailsDisplayModel()
        {
            // Gives the mirrored setters an object to write into before any caller supplies one
            // through SetChangeOrderDetailsToAddOrEdit.
            _changeOrderDetails = new ChangeOrderDetails();
        }

        #region Public Properties

        /// <summary>
        /// Like every property in this class, it notifies on each assignment, even when the value
        /// is unchanged.
        /// </summary>
        public string PageTitle
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        public string ProjectCurrency
        {
            get => _projectCurrency;
            set
            {
                _projectCurrency = value;
                OnPropertyChanged();
            }
        }

        public string StatusDisplayText
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged();
            }
        }

        public string CreatedDateString
        {
            get => _createdDateString;
            set
            {
                _createdDateString = value;
                OnPropertyChanged();
            }
        }

        public string IntroNotes
        {
            get => _introNotes;
            set
            {
                _introNotes = value;
                // The details object is updated before PropertyChanged is raised, so a handler
                // that reads GetChangeOrderDetailsToAddOrEdit already sees the new value; every
                // mirrored setter here follows the same order.
                _changeOrderDetails.IntroNotes = value;
                OnPropertyChanged();
            }
        }

        public bool IsMemoNotesVisible
        {
            get => _isMemoNotesVisible;
            set
            {
                _isMemoNotesVisible = value;
                OnPropertyChanged();
            }
        }

        public string TermsNotes
        {
            get => _termsNotes;
            set
            {
                _termsNotes = value;
                _changeOrderDetails.TermsNotes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Display text only: assigning ContractDate does not refresh it, and assigning it does not
        /// change ContractDate.
        /// </summary>
        public string ContractDateString
        {
            get => _contractDateString;
            set
            {
                _contractDateString = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                _changeOrderDetails.Name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Display only: it is not written to the details object, so changing it alters nothing
        /// that GetChangeOrderDetailsToAddOrEdit returns.
        /// </summary>
        public ChangeOrderStatusType ChangeOrderStatus
        {
            get => _changeOrderStatus;
            set
            {
                _changeOrderStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The amount properties are independent stored values; this class computes none of them
        /// from line items, tax or other amounts, so whoever fills the model has to keep them
        /// consistent.
        /// </summary>
        public decimal ChangeOrderTotalAmount
        {
            get => _changeOrderTotalAmount;
            set
            {
                _changeOrderTotalAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal ChangeOrderSubtotalAmount
        {
            get => _changeOrderSubtotalAmount;
            set
            {
                _changeOrderSubtotalAmount = value;
                OnPropertyChanged();
            }
        }

        public bool IsSubtotalRowVisible
        {
            get => _isSubtotalRowVisible;
            set
            {
                _isSubtotalRowVisible = value;
                OnPropertyChanged();
            }
        }

        public decimal OtherApprovedChangeOrderAmount
        {
            get => _otherApprovedChangeOrderAmount;
            set
            {
                _otherApprovedChangeOrderAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal ProjectBasePrice
        {
            get => _projectBasePrice;
            set
            {
                _projectBasePrice = value;
                OnPropertyChanged();
            }
        }

        public string ProjectBasePriceLabelText
        {
            get => _projectBasePriceLabelText;
            set
            {
                _projectBasePriceLabelText = value;
                OnPropertyChanged();
            }
        }

        public string TotalPriceLabelText
        {
            get => _projectTotalPriceLabelText;
            set
            {
                _projectTotalPriceLabelText = value;
                OnPropertyChanged();
            }
        }

        public bool IsOtherApprovedChangeOrdersRowVisible
        {
            get => _isOtherApprovedChangeOrdersRowVisible;
            set
            {
                _isOtherApprovedChangeOrdersRowVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsProjectBasePriceVisible
        {
            get => _isProjectBasePriceVisible;
            set
            {
                _isProjectBasePriceVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Not derived here from ProjectBasePrice, OtherApprovedChangeOrderAmount and
        /// ChangeOrderTotalAmount; it shows whatever total was assigned.
        /// </summary>
        public decimal TotalAmountIncludingOtherApprovedChangeOrders
        {
            get => _totalAmountIncludingOtherApprovedChangeOrders;
            set
            {
                _totalAmountIncludingOtherApprovedChangeOrders = value;
                OnPropertyChanged();
            }
        }

        public string TotalFromCurrentChangeOrderLabelText
        {
            get => _totalFromCurrentChangeOrderLabelText;
            set
            {
                _totalFromCurrentChangeOrderLabelText = value;
                OnPropertyChanged();
            }
        }

        public string ViewNotificationsLabelText
        {
            get => _viewNotificationsLabelText;
            set
            {
                _viewNotificationsLabelText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// HasNotificationRecipients and AreNotificationRecipientsVisible are separate flags;
        /// setting one never changes the other.
        /// </summary>
        public bool HasNotificationRecipients
        {
            get => _hasNotificationRecipients;
            set
            {
                _hasNotificationRecipients = value;
                OnPropertyChanged();
            }
        }

        public bool AreNotificationRecipientsVisible
        {
            get => _areNotificationRecipientsVisible;
            set
            {
                _areNotificationRecipientsVisible = value;
                OnPropertyChanged();
            }
        }

        public string EffectOnCompletionNotes
        {
            get => _effectOnCompletionNotes;
            set
            {
                _effectOnCompletionNotes = value;
                // Maps to EffectOnCompletionDateNotes on the details object, which has a different
                // name from this property.
                _changeOrderDetails.EffectOnCompletionDateNotes = value;
                OnPropertyChanged();
            }
        }

        public string PriorCompletionDateString
        {
            get => _priorCompletionDateString;
            set
            {
                _priorCompletionDateString = value;
                OnPropertyChanged();
            }
        }

        public string NewCompletionDateString
        {
            get => _newCompletionDateString;
            set
            {
                _newCompletionDateString = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replacing the collection notifies through this setter; adding or removing items in the
        /// existing collection is reported by the collection's own change events instead.
        /// </summary>
        public ObservableRangeCollection<ChangeOrderLineItemDisplayModel> ChangeOrderLineItemList
        {
            get => _lineItemList;
            set
            {
                _lineItemList = value;
                OnPropertyChanged();
            }
        }

        public string ClosingNotes
        {
            get => _closingNotes;
            set
            {
                _closingNotes = value;
                _changeOrderDetails.ClosingNotes = value;
                OnPropertyChanged();
            }
        }

        public string MemoNotes
        {
            get => _memoNotes;
            set
            {
                _memoNotes = value;
                // Maps to InternalMemoNotes on the details object; IsMemoNotesVisible has no
                // effect on what is stored.
                _changeOrderDetails.InternalMemoNotes = value;
                OnPropertyChanged();
            }
        }

        public string ChangeOrderTotalsHeader
        {
            get => _changeOrderTotalsHeader;
            set
            {
                _changeOrderTotalsHeader = value;
                OnPropertyChanged();
            }
        }

        public string OtherApprovedChangeOrdersText
        {
            get => _otherApprovedChangeOrdersText;
            set
            {
                _otherApprovedChangeOrdersText = value;
                OnPropertyChanged();
            }
        }

        public string OtherApprovedChangeOrderNames
        {
            get => _otherApprovedChangeOrderNames;
            set
            {
                _otherApprovedChangeOrderNames = value;
                OnPropertyChanged();
            }
        }

        public string TaxName
        {
            get => _taxName;
            set
            {
                _taxName = value;
                OnPropertyChanged();
            }
        }

        public decimal TaxAmount
        {
            get => _taxAmount;
            set
            {
                _taxAmount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// TaxRate and TaxAmount are stored separately; neither is calculated from the other or
        /// from the totals in this class.
        /// </summary>
        public decimal TaxRate
        {
            get => _taxRate;
            set
            {
                _taxRate = value;
                OnPropertyChanged();
            }
        }

        public string ContractorOtherInfo
        {
            get => _contractorOtherInfo;
            set
            {
                _contractorOtherInfo = value;
                _changeOrderDetails.ContractorOtherInfo = value;
                OnPropertyChanged();
            }
        }

        public string TaxRowSecondaryText
        {
            get => _taxRowSecondaryText;
            set
            {
                _taxRowSecondaryText = value;
                OnPropertyChanged();
            }
        }

        public string ExtraChargeDescription
        {
            get => _extraChargeDescription;
            set
            {
                _extraChargeDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike PayPalEmail, the extra charge description and amount are display only and are not
        /// written to the details object.
        /// </summary>
        public decimal ExtraChargeAmount
        {
            get => _extraChargeAmount;
            set
            {
                _extraChargeAmount = value;
                OnPropertyChanged();
            }
        }

        public string PayPalEmail
        {
            get => _payPalEmail;
            set
            {
                _payPalEmail = value;
                _changeOrderDetails.PayPalEmail = value;
                OnPropertyChanged();
            }
        }

        public DateTime? ContractDate
        {
            get => _contractDate;
            set
            {
                _contractDate = value;
                // Works like value ?? GlobalAppConstants.MinDateValue: assigning null leaves
                // ContractDate null here but stores MinDateValue on the details object, and any
                // set date is copied unchanged.
                _changeOrderDetails.ContractDate = value.HasValue ? value.GetValueOrDefault() : GlobalAppConstants.MinDateValue;
                OnPropertyChanged();
            }
        }

        public DateTime? PriorCompletionDate
        {
            get => _priorCompletionDate;
            set
            {
                _priorCompletionDate = value;
                // Maps to PriorSubstantialCompletionDate with the same null-to-MinDateValue rule;
                // PriorCompletionDateString is not refreshed by this setter.
                _changeOrderDetails.PriorSubstantialCompletionDate = value.HasValue ? value.GetValueOrDefault() : GlobalAppConstants.MinDateValue;
                OnPropertyChanged();
            }
        }

        public DateTime? NewCompletionDate
        {
            get => _newCompletionDate;
            set
            {
                _newCompletionDate = value;
                // Maps to NewSubstantialCompletionDate with the same null-to-MinDateValue rule;
                // NewCompletionDateString is not refreshed by this setter.
                _changeOrderDetails.NewSubstantialCompletionDate = value.HasValue ? value.GetValueOrDefault() : GlobalAppConstants.MinDateValue;
                OnPropertyChanged();
            }
        }

        public bool ClearChoicesWhenCODeclined
        {
            get => _clearChoicesWhenCODeclined;
            set
            {
                _clearChoicesWhenCODeclined = value;
                // Maps to ClearChoicesWhenDeclined; the matching header text lives in
                // ClearChoicesWhenCODeclinedHeaderText and is set separately.
                _changeOrderDetails.ClearChoicesWhenDeclined = value;
                OnPropertyChanged();
            }
        }

        public string ClearChoicesWhenCODeclinedHeaderText
        {
            get => _clearChoicesWhenCODeclinedHeaderText;
            set
            {
                _clearChoicesWhenCODeclinedHeaderText = value;
                OnPropertyChanged();
            }
        }

        public bool IsCOLinkedToAccountingSystem
        {
            get => _isCOLinkedToAccountingSystem;
            set
            {
                _isCOLinkedToAccountingSystem = value;
                // Reaches through AccountingConfig, so the current details object needs a non-null
                // AccountingConfig, otherwise this line throws NullReferenceException after the
                // local field has already been updated.
                _changeOrderDetails.AccountingConfig.IsCOLinkedToAccountingSystem = value;
                OnPropertyChanged();
            }
        }

        public bool CanLinkCOToAccountingSystem
        {
            get => _canLinkCOToAccountingSystem;
            set
            {
                // Not consulted when IsCOLinkedToAccountingSystem is set; the two flags are
                // independent in this class.
                _canLinkCOToAccountingSystem = value;
                OnPropertyChanged();
            }
        }

        public string LinkToAccountingSystemHeaderText
        {
            get => _linkToAccountingSystemHeaderText;
            set
            {
                _linkToAccountingSystemHeaderText = value;
                OnPropertyChanged();
            }
        }

        public bool IsChangeOrderDetailsVisible
        {
            get => _isChangeOrderDetailsVisible;
            set
            {
                _isChangeOrderDetailsVisible = value;
                OnPropertyChanged();
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the held instance itself, so later mirrored setters keep changing the object the
        /// caller received.
        /// </summary>
        public ChangeOrderDetails GetChangeOrderDetailsToAddOrEdit() => _changeOrderDetails;

        public void SetChangeOrderDetailsToAddOrEdit(ChangeOrderDetails changeOrderDetails)
        {
            // Replaces the target without copying current property values into it and without
            // raising PropertyChanged, so displayed values and the new object can differ until
            // properties are assigned again; passing null makes every later mirrored setter throw.
            _changeOrderDetails = changeOrderDetails;
        }

        #endregion Public Methods
    }
}
