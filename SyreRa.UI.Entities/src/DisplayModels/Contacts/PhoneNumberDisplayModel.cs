/*
 * Bindable phone number whose setters go through the MvvmHelpers SetProperty, which stores the
 * value and raises a change event only when it differs from the current one.
 */
using SyreRa.Core.Entities.Shared;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Contacts
{
    public class PhoneNumberDisplayModel : ObservableObject
    {
        private string _extension;
        private int _phoneId;
        private string _phoneNumber;
        private int _phoneTypeId;
        private string _phoneTypeText;

        public string Extension
        {
            get => _extension;
            set => SetProperty(ref _extension, value);
        }

        public int PhoneId
        {
            get => _phoneId;
            set => SetProperty(ref _phoneId, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public int PhoneTypeId
        {
            get => _phoneTypeId;
            set => SetProperty(ref _phoneTypeId, value);
        }

        public string PhoneTypeText
        {
            get => _phoneTypeText;
            set => SetProperty(ref _phoneTypeText, value);
        }

        /// <summary>
        /// Builds a new ContactPhoneNumber on each call by copying all five values, so later edits
        /// to this model do not reach an object already returned.
        /// </summary>
        public ContactPhoneNumber ToContactPhoneNumber()
            => new ContactPhoneNumber
               {
                   Extension = Extension,
                   PhoneId = PhoneId,
                   PhoneNumber = PhoneNumber,
                   PhoneTypeId = PhoneTypeId,
                   PhoneTypeText = PhoneTypeText
               };
    }
}
